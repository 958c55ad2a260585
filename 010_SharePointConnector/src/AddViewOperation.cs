/*
 * Creates a view on a SharePoint list through a ConnectionWrapper and echoes the view's fields.
 * Exec requires the name and list inputs and copies list, name, fields, isdefault, query and type
 * into wrapper setters. It then calls BeginTransaction and reads the values back from wrapper
 * getters into outputs of the same names, plus viewid. Only xA among the IViewCallback members
 * does anything, forwarding bytes to BlobUploader.c.
 */
using System;
using RSSBus;

namespace SharePointConnector
{
    internal class AddViewOperation : RSBOperation, IViewCallback
    {
        // Fields
        private RSBContext context;

        // Methods
        public void Exec(RSBContext context)
        {
            this.context = context;
            ConnectionWrapper view = new ConnectionWrapper(this);
            SharePointConnectionBuilder.ConfigureConnection(context, view);
            if (StringUtil.q())
            {
                StringUtil.SU(context, null);
                view.Translate("UsePlatformHTTPClient=true");
            }
            SharePointConnectionBuilder.RequireInput("name", context);
            SharePointConnectionBuilder.RequireInput("list", context);
            // fields and query may be null and are passed as is. isdefault is parsed with ToBool
            // and false as the fallback, and type defaults to HTML when absent.
            view.SetUrl(context.GetInput("list"));
            view.SetProxyServer(context.GetInput("name"));
            view.SetUserName(context.GetInput("fields"));
            view.SetAutoCommit(StringUtil.ToBool(context.GetInput("isdefault"), false));
            view.SetCulture(context.GetInput("query"));
            view.SetEncoding(SharePointConnectionBuilder.GetInputOrDefault("type", context, "HTML"));
            try
            {
                // Logging and all the output calls are inside the try, so a failure while reading
                // a value back is also logged and mapped.
                view.BeginTransaction();
                SharePointConnectionBuilder.LogConnectionDetails(context, view);
                context.SetOutput("result", "true");
                context.SetOutput("viewid", view.GetConnectionString());
                context.SetOutput("name", view.GetUserAgent());
                context.SetOutput("list", view.GetSelection());
                context.SetOutput("fields", view.GetServerName());
                // string.Concat on a bool gives "True" or "False".
                context.SetOutput("isdefault", string.Concat(view.IsReadOnly()));
                context.SetOutput("query", view.GetAuthScheme());
                context.SetOutput("type", view.GetCulture());
                context.PushItem("Successfully added the view to list " + context.GetInput("list"), null);
            }
            catch (Exception ex)
            {
                SharePointConnectionBuilder.LogConnectionFailure(context, view, ex);
                SharePointConnectionBuilder.ThrowMappedError(context, ex);
            }
        }

        public string Info()
        {
            return "";
        }

        public void QZ(int code, string message)
        {
        }

        /// <summary>
        /// Passes bytes to BlobUploader.c and stores the result in handled[0]. Any exception is
        /// discarded.
        /// </summary>
        public void xA(byte[] data, string name, string type, string path, bool[] handled)
        {
            try
            {
                handled[0] = BlobUploader.c(this.context, data, handled[0]);
            }
            catch (Exception)
            {
            }
        }

        public void pm(string message)
        {
        }

        public void xW(string name, string title, string url, string type, bool isDefault)
        {
        }
    }
}
