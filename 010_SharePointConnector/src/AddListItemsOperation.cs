/*
 * Adds items to a SharePoint list through a ConnectionProxy and reports either the new item's ID
 * or the raw SOAP response. Without itemcount, paired name, value and optional format inputs build
 * a single item. With itemcount, fieldname and format inputs name the columns, and each item's
 * value comes from an input named after the field, indexed by item. Both paths set
 * ReturnItems=True and call Commit. Single-item mode then pushes an affected-rows item followed by
 * an id and result item; itemcount mode pushes the SOAPResponse text.
 */
using System;
using RSSBus;

namespace SharePointConnector
{
    internal class AddListItemsOperation : RSBOperation, IAttachmentSink
    {
        // Fields
        private RSBContext context;

        // Methods
        public void Exec(RSBContext context)
        {
            this.context = context;
            ConnectionProxy proxy = new ConnectionProxy(this);
            SharePointConnectionBuilder.ConfigureConnection(context, proxy);
            if (StringUtil.q())
            {
                StringUtil.SU(context, null);
                proxy.Query("UsePlatformHTTPClient=true");
            }
            // Checked before any proxy call. Errors from SetPrefix or the ContinueOnError query
            // are logged and wrapped in AzureConfigException.
            SharePointConnectionBuilder.RequireInput("list", context);
            try
            {
                proxy.SetPrefix(context.GetInput("list"));
                if (!StringUtil.IsNullOrEmpty(context.GetInput("continueonerror")))
                {
                    proxy.Query("ContinueOnError=" + context.GetInput("continueonerror"));
                }
            }
            catch (Exception ex)
            {
                SharePointConnectionBuilder.LogConnectionFailure(context, proxy, ex);
                throw new AzureConfigException(ex);
            }
            // The name and value counts must match in both modes, even though itemcount mode reads
            // neither. For example, two names with one value throws here.
            int valueCount = context.GetInputCount("value");
            bool flag = context.GetInputCount("name") == valueCount;
            if (!flag)
            {
                throw MessageCatalog.CreateException("SharePoint Exception", "Your parameter names and values must contain the same number of entries.", new object[0]);
            }
            try
            {
                // A subfolder is passed to the proxy only when non-empty.
                if (!StringUtil.IsNullOrEmpty(context.GetInput("subfolder")))
                {
                    proxy.Query("Subfolder=" + context.GetInput("subfolder"));
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("itemcount")))
                {
                    // itemcount goes through StringUtil.YN and bounds the item loop. Every item
                    // gets one field per fieldname input.
                    int itemCount = StringUtil.YN(context.GetInput("itemcount"));
                    for (int item = 0; item < itemCount; item++)
                    {
                        proxy.AddItem();
                        proxy.SetItemNumber(item, context.GetInputCount("fieldname"));
                        for (int field = 0; field < proxy.GetItemNumber(item); field++)
                        {
                            // In each pass SetItemRank receives the field index before SetItemText
                            // and SetItemKey, the same order the single-item branch uses.
                            proxy.SetItemRank(item, field);
                            string fieldName = context.GetInput("fieldname", field);
                            proxy.SetItemText(item, fieldName);
                            // The value comes from the input named by the field, at the item's
                            // index. If fieldname 0 is Title, item 2 reads Title at index 2. An
                            // empty format defaults to String.
                            string fieldValue = SharePointConnectionBuilder.FormatFieldValue(context.GetInput(fieldName, item), StringUtil.IfEmpty(context.GetInput("format", field), "String"));
                            proxy.SetItemKey(item, fieldValue);
                        }
                    }
                }
                else
                {
                    proxy.AddItem();
                    // AddItem appends, so count minus one is the new item.
                    int itemIndex = proxy.GetItemCount() - 1;
                    proxy.SetItemNumber(itemIndex, valueCount);
                    for (int index = 0; index < valueCount; index++)
                    {
                        // Here the format input is passed as is, with no String default, unlike
                        // the itemcount branch.
                        string value = SharePointConnectionBuilder.FormatFieldValue(context.GetInput("value", index), context.GetInput("format", index));
                        proxy.SetItemRank(itemIndex, index);
                        proxy.SetItemText(itemIndex, context.GetInput("name", index));
                        proxy.SetItemKey(itemIndex, value);
                    }
                }
                // ReturnItems=True is set before Commit. ReadValue(0, "ows_ID") below reads the
                // first returned row.
                proxy.Query("ReturnItems=True");
                proxy.Commit();
            }
            catch (ConnectionException connectionException)
            {
                SharePointConnectionBuilder.LogConnectionFailure(context, proxy, connectionException);
                // Errors are always raised in single-item mode. In itemcount mode error 909 is
                // logged and swallowed, so the SOAP response is still returned; others are raised.
                if (StringUtil.IsNullOrEmpty(context.GetInput("itemcount")) || connectionException.I() != 909)
                {
                    SharePointConnectionBuilder.ThrowMappedError(context, connectionException);
                }
            }
            // In itemcount mode after a swallowed 909 error, execution continues here, so the
            // failure and these details are both logged.
            SharePointConnectionBuilder.LogConnectionDetails(context, proxy);
            if (StringUtil.IsNullOrEmpty(context.GetInput("itemcount")))
            {
                // Single-item mode pushes two items: first one with @affectedrows set to 1, then
                // one holding the new ID and result.
                context.SetOutput("@affectedrows", "1");
                context.PushItem();
                context.SetOutput("id", proxy.ReadValue(0, "ows_ID"));
                context.SetOutput("result", "true");
                context.PushItem("Successfully added items to " + context.GetInput("list"), null);
                return;
            }
            context.SetOutput("soapresponse", proxy.Query("SOAPResponse"));
            context.PushItem();
        }

        public string Info()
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
        /// Passes bytes to BlobUploader.c and writes the result into handled[0]. Exceptions are
        /// discarded.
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
