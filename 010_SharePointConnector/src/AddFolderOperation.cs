/*
 * Creates a folder in a SharePoint document library through a DocumentClient. Exec configures the
 * client and requires the library and name inputs. It passes the library to c and the folder name
 * to oi. On success it logs connection details and pushes one item with result true and a message.
 * Any exception from the two client calls is logged and passed to ThrowMappedError. Of the
 * IDocumentCallback members only x with a byte array acts, forwarding data to BlobUploader.c with
 * the stored context.
 */
using System;
using RSSBus;

namespace SharePointConnector
{
    internal class AddFolderOperation : RSBOperation, IDocumentCallback
    {
        // Fields
        private RSBContext context;

        // Methods
        public void Exec(RSBContext context)
        {
            // Stored because the byte-array x callback reads the context from this field.
            this.context = context;
            DocumentClient client = new DocumentClient(this);
            SharePointConnectionBuilder.ConfigureConnection(context, client);
            // Both inputs are checked before any client call, so a missing library or folder name
            // fails without a request.
            SharePointConnectionBuilder.RequireInput("library", context);
            SharePointConnectionBuilder.RequireInput("name", context);
            if (StringUtil.q())
            {
                StringUtil.SU(context, null);
                client.Yp("UsePlatformHTTPClient=true");
            }
            try
            {
                // c and oi share one try, so a failure in either is logged and mapped the same
                // way.
                client.c(context.GetInput("library"));
                string folderName = context.GetInput("name");
                client.oi(folderName);
            }
            catch (Exception ex)
            {
                SharePointConnectionBuilder.LogConnectionFailure(context, client, ex);
                SharePointConnectionBuilder.ThrowMappedError(context, ex);
            }
            // Reached after the try block completes; logging and output both come after the folder
            // call.
            SharePointConnectionBuilder.LogConnectionDetails(context, client);
            context.SetOutput("result", "true");
            context.PushItem("Successfully added the folder to document library " + context.GetInput("library"), null);
        }

        public string Info()
        {
            return "";
        }

        public void f(int code, string message)
        {
        }

        public void i(string name, int code, string message)
        {
        }

        public void m(int code, string message)
        {
        }

        public void x(string name, string title, string url, string author, string created, string modified, string type, bool isFolder)
        {
        }

        public void Y(string name, string url, string type, long size, string created, string modified)
        {
        }

        public void f(int count)
        {
        }

        public void Y(int code, string message)
        {
        }

        public void p(string name, string value)
        {
        }

        public void N(int index, string name, string value)
        {
        }

        public void G(string path, bool[] cancel)
        {
        }

        public void d(string name, string title, string url, string type, string modified, bool isFolder)
        {
        }

        /// <summary>
        /// Forwards bytes to BlobUploader.c and keeps its result in handled[0]. Any exception is
        /// swallowed and handled[0] is left as it was.
        /// </summary>
        public void x(byte[] data, string name, string type, string path, bool[] handled)
        {
            try
            {
                handled[0] = BlobUploader.c(this.context, data, handled[0]);
            }
            catch (Exception)
            {
            }
        }

        public void m(string message)
        {
        }

        public void Y(int percent)
        {
        }

        public void f(string name, int code, string message)
        {
        }

        public void x(int direction, long bytes, int percent, byte[] data)
        {
        }
    }
}
