/*
 * Uploads a local file into a SharePoint document library through a DocumentClient. Exec
 * configures the client, requires the library input and passes it to c. It then works out the
 * target name, falling back to a name taken from the file.service when none is given. Finally it
 * passes the local path to l and the name and comment to n. The class is the client's
 * IDocumentCallback. Every callback is empty except x with a byte array, which forwards data to
 * BlobUploader.c using the context saved at the start of Exec.
 */
using System;
using RSSBus;

namespace SharePointConnector
{
    internal class AddDocumentLibraryOperation : RSBOperation, IDocumentCallback
    {
        // Fields
        private RSBContext context;

        // Methods
        public void Exec(RSBContext context)
        {
            // Saved first because the byte-array x callback reads this field.
            this.context = context;
            DocumentClient client = new DocumentClient(this);
            SharePointConnectionBuilder.ConfigureConnection(context, client);
            // Checked after ConfigureConnection but before any client call, so a missing library
            // fails without contacting the server.
            SharePointConnectionBuilder.RequireInput("library", context);
            if (StringUtil.q())
            {
                StringUtil.SU(context, null);
                client.Yp("UsePlatformHTTPClient=true");
            }
            try
            {
                // A failure while passing the library to c is logged and wrapped in
                // AzureConfigException, not run through ThrowMappedError as the upload failures
                // below are.
                client.c(context.GetInput("library"));
            }
            catch (Exception ex)
            {
                SharePointConnectionBuilder.LogConnectionFailure(context, client, ex);
                throw new AzureConfigException(ex);
            }
            // The file is validated only after the library call to c has already been made. An
            // empty or null file throws before l is called.
            string file = context.GetInput("file");
            string name = context.GetInput("name");
            string comment = SharePointConnectionBuilder.GetInputOrDefault("comment", context, "");
            if (StringUtil.IsNullOrEmpty(file))
            {
                throw MessageCatalog.CreateException("SharePoint Exception", "The local filename is invalid.", new object[0]);
            }
            // When no name is given, the file.service supplies it from the local path. An
            // IOException there is wrapped in AzureConfigException.
            if (StringUtil.IsNullOrEmpty(name))
            {
                RSBFileService fileService = (RSBFileService)context.GetService("file.service");
                try
                {
                    name = fileService.GetFileName(file);
                }
                catch (global::System.IO.IOException ioException)
                {
                    throw new AzureConfigException(ioException);
                }
            }
            try
            {
                // l runs before n. Connection details are logged and output is pushed only when
                // both succeed; any exception goes to LogConnectionFailure and ThrowMappedError.
                client.l(file);
                client.n(name, comment);
                SharePointConnectionBuilder.LogConnectionDetails(context, client);
                // The pushed item carries result "true" in lower case, together with a message
                // naming the library.
                context.SetOutput("result", "true");
                context.PushItem("Successfully added the document to document library " + context.GetInput("library"), null);
            }
            catch (Exception ex)
            {
                SharePointConnectionBuilder.LogConnectionFailure(context, client, ex);
                SharePointConnectionBuilder.ThrowMappedError(context, ex);
            }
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
        /// Forwards received bytes to BlobUploader.c and stores its result in handled[0]. Any
        /// exception is caught and discarded, so handled[0] keeps its earlier value.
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
