using System.IO;

namespace ProviderMetadata
{
    /// <summary>
    /// The local file a LOAD DATA LOCAL INFILE statement names, read to send it to the server.
    /// </summary>
    internal class PayloadCompressor : ResponseStream
    {
        private readonly FileStream file;

        public PayloadCompressor(string path)
        {
            file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public override long R()
        {
            return file.Length;
        }

        public override int t(byte[] buffer, int offset, int count)
        {
            return file.Read(buffer, offset, count);
        }

        public override void Bd()
        {
            file.Close();
        }
    }
}
