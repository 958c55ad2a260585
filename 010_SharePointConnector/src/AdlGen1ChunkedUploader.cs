using System.IO;
using RSSBus;

namespace SharePointConnector
{
    // <summary>
    // Provides multi chunk upload implementation for ADLS Gen1
    // </summary>
    internal sealed class AdlGen1ChunkedUploader
    {
        private readonly ConnectionSettings settings;

        //// <summary>
        //// public constructor.
        //// </summary>
        internal AdlGen1ChunkedUploader(ConnectionSettings settings)
        {
            this.settings = settings;
        }

        //// <summary>
        //// Modified multi-part upload for ADLS Gen 1 as it does not use standard PUTs using blocks.
        //// </summary>
        public void UploadChunks(string path, BodyStream copyStream)
        {
            // Attribute wins over connection property; the default is 10, read as megabytes, so 10
            // gives 10 * 1024 * 1024 = 10485760 bytes per chunk.
            int chunkSize = StringUtil.ParseInt(settings.GetAttribute("ChunkSize"), StringUtil.ParseInt(settings.GetConnectionProperty("ChunkSize"), 10));
            int chunkSizeMB = chunkSize*1024*1024;

            // create storage file name
            string sUrl = StringUtil.JZ("https://{0}.azuredatalakestore.net/webhdfs/v1", settings.GetAttribute("Account")) + "/" + StringUtil.xa(path);
            DataLakeRequestSender sender = new DataLakeRequestSender();

            // now create the file to ensure nothing is left over from a previous run
            sender.SendRequest(settings.GetItem(), sUrl + "?op=CREATE&overwrite=true", settings.GetAttribute("Account"), "PUT", null);

            // Chunks are appended one after another in stream order; ADLS Gen1 appends to the end
            // of the file, so they must not be sent in parallel.
            while (true)
            {
                // A fresh buffer each pass keeps a sent chunk from being overwritten by the next
                // read.
                byte[] buffer = new byte[chunkSizeMB];

                try
                {
                    int cnt = copyStream.D(buffer, 0, chunkSizeMB);
                    if (cnt <= 0)
                    {
                        break;
                    }

                    // A short last read is copied into an array of exactly cnt bytes so no zero
                    // padding is appended to the file.
                    if (cnt != chunkSizeMB)
                    {
                        ChunkBuffer stream = new ChunkBuffer();
                        stream.t(buffer, 0, cnt);
                        buffer = stream.n();
                    }

                    sender.SendRequestWithBody(settings.GetItem(), sUrl + "?op=APPEND", settings.GetAttribute("Account"), "POST", null, buffer);
                }
                catch (IOException ioe)
                {
                    ConnectionStringParser.LogError(settings.GetLogger(), ioe);
                    throw new RSBException("AzureDataLakeGen1MultiChunkUploadManager", StringUtil.Td(ioe));
                }
            }
        }
    }
} 
