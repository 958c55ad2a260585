/*
 * Passes Write, WriteBuffer and Flush unchanged to the wrapped IJsonHandler held in inner, while
 * Close does nothing, so closing this forwarder leaves the wrapped handler open.
 */
namespace ProviderMetadata
{
    internal class JsonHandlerForwarder : IJsonHandler
    {
        private IJsonHandler inner;

        public void Write(char[] buffer)
        {
            this.inner.Write(buffer);
        }

        public void WriteBuffer(char[] buffer, int offset, int length)
        {
            this.inner.WriteBuffer(buffer, offset, length);
        }

        public void Flush()
        {
            this.inner.Flush();
        }

        public void Close()
        {

        }
    }
}
