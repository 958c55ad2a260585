/*
 * Sends a file as an attachment to a SharePoint list item through a ConnectionProxy, then reports
 * the attachment's URL. Exec configures the proxy from the context and passes it the list, item id
 * and file. It then reads the SOAP response and joins the siteurl input with the text at the
 * AddAttachmentResult path. The class is given to the proxy as its IAttachmentSink. Of the sink
 * members only u does anything: it hands received bytes to BlobUploader.c with the context that
 * Exec stored, so Exec must run before that callback can work.
 */
using System;
using RSSBus;

namespace SharePointConnector
{
    internal class AddAttachmentOperation : RSBOperation, IAttachmentSink
    {
        // Fields
        private RSBContext context;

        // Methods
        public void Exec(RSBContext context)
        {
            // Stored before any proxy call because the u callback reads this field, not the Exec
            // parameter.
            this.context = context;
            ConnectionProxy proxy = new ConnectionProxy(this);
            SharePointConnectionBuilder.ConfigureConnection(context, proxy);
            if (StringUtil.q())
            {
                StringUtil.SU(context, null);
                proxy.Query("UsePlatformHTTPClient=true");
            }
            // HttpCookies is read back from the proxy and, when non-empty, written again as an
            // HttpCookies=value query through the same Query call.
            string cookies = proxy.Query("HttpCookies");
            if (!StringUtil.IsNullOrEmpty(cookies))
            {
                proxy.Query("HttpCookies=" + cookies);
            }
            // Absent inputs become empty strings rather than null. Backslashes in the file path
            // become forward slashes, so C:\data\a.txt is passed as C:/data/a.txt.
            string list = ((context.GetInput("list") != null) ? context.GetInput("list") : "");
            string itemId = ((context.GetInput("itemid") != null) ? context.GetInput("itemid") : "");
            string file = ((context.GetInput("file") != null) ? context.GetInput("file").Replace("\\", "/") : "");
            try
            {
                // SetPrefix gets the list and SetPair gets the item id and file. A
                // ConnectionException from either is logged and then handed to ThrowMappedError.
                proxy.SetPrefix(list);
                proxy.SetPair(itemId, file);
            }
            catch (ConnectionException connectionException)
            {
                SharePointConnectionBuilder.LogConnectionFailure(context, proxy, connectionException);
                SharePointConnectionBuilder.ThrowMappedError(context, connectionException);
            }
            SharePointConnectionBuilder.LogConnectionDetails(context, proxy);
            try
            {
                XmlReaderWrapper reader = new XmlReaderWrapper();
                reader.SelectPath(proxy.Query("SOAPResponse"));
                reader.SetPath("/soap:Envelope/soap:Body/AddAttachmentResponse/AddAttachmentResult/");
                // siteurl is checked only here, after the request has been sent. A missing value
                // throws inside this try, so the catch below rewraps it with the
                // could-not-be-retrieved message.
                string siteUrl = context.GetInput("siteurl");
                if (StringUtil.IsNullOrEmpty(siteUrl))
                {
                    throw MessageCatalog.CreateException("SharePoint Exception", "URL is null or empty.", new object[0]);
                }
                // Ensures exactly one slash before the result text: "site" becomes "site/" and
                // "site/" is kept, so joining "a.txt" gives "site/a.txt" either way.
                siteUrl = (siteUrl.EndsWith("/") ? siteUrl : (siteUrl + "/"));
                this.context.SetOutput("url", siteUrl + reader.CurrentText());
                this.context.SetOutput("result", "True");
                this.context.PushItem();
            }
            catch (Exception ex)
            {
                // Catches any exception from parsing, the siteurl check or the outputs, logs it
                // and rethrows it with the original message inserted into the catalog text.
                SharePointConnectionBuilder.LogConnectionFailure(context, proxy, ex);
                throw MessageCatalog.CreateException("SharePoint Exception", "The new attachment URL could not be retrieved: {0}", new object[]
                {
                    ex.Message
                });
            }
        }

        public string Info()
        {
            return GetDefaultName();
        }

        protected internal virtual string GetDefaultName()
        {
            return "";
        }

        protected internal virtual string GetDefaultPath()
        {
            return "";
        }

        public void pB(string message)
        {
        }

        public void QT(int code, string message)
        {
        }

        public void xZ(int index, string name, string value, string type)
        {
        }

        /// <summary>
        /// Passes the received bytes and the current handled[0] to BlobUploader.c and stores the
        /// result in handled[0]. An exception from that call is caught and discarded, leaving
        /// handled[0] unchanged.
        /// </summary>
        public void u(byte[] data, string name, string type, string path, bool[] handled)
        {
            try
            {
                handled[0] = BlobUploader.c(this.context, data, handled[0]);
            }
            catch (Exception)
            {
            }
        }

        public void pi(string message)
        {
        }
    }
}
