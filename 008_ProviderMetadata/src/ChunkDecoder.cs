using System.Text;

namespace ProviderMetadata
{
    /// <summary>
    /// Decodes bytes in a named encoding and hands the characters to its sink.
    /// </summary>
    internal class ChunkDecoder
    {
        private readonly Encoding encoding;
        private readonly IParseSink sink;

        public ChunkDecoder(string encodingName, IParseSink sink)
        {
            encoding = Encoding.GetEncoding(encodingName);
            this.sink = sink;
        }

        /// <summary>Decodes the bytes and passes the characters on.</summary>
        public void k(byte[] buffer, int offset, int length)
        {
            char[] chars = encoding.GetChars(buffer, offset, length);
            sink.ParseChars(chars, 0, chars.Length);
        }
    }
}
