/*
 * Creates a SharePoint list, then applies optional list properties and columns. Exec first makes a
 * working RSBItem from the inputs. It calls Update on a StreamProxy with the list name,
 * description and a numeric template id, then one Insert for each non-empty property input,
 * logging after each call. When a columns input is present, column definitions from ColumnReader.J
 * are written onto the working item as indexed attributes, and AddListColumnsOperation runs with
 * it. If any step fails after Update has succeeded, PublishList is called with the same item
 * before the error is logged and mapped.
 */
using System;
using RSSBus;

namespace SharePointConnector
{
    internal class CreateListOperation : RSBOperation, IListCallback
    {
        // Fields
        private RSBContext context;
        /// <summary>
        /// The working item shared with the nested AddListColumnsOperation and PublishList calls.
        /// </summary>
        private RSBItem item;

        // Methods
        public void Exec(RSBContext context)
        {
            this.context = context;
            // this.item is created before any SharePoint call and is passed with the input item to
            // StringUtil.wK.
            this.item = context.CreateItem();
            StringUtil.wK(context.GetInputItem(), this.item, false);
            // Becomes true only after Update returns. It decides whether the catch block runs
            // PublishList.
            bool created = false;
            StreamProxy lists = new StreamProxy(this);
            SharePointConnectionBuilder.ConfigureConnection(context, lists);
            if (StringUtil.q())
            {
                StringUtil.SU(context, null);
                lists.Query("UsePlatformHTTPClient=true");
            }
            SharePointConnectionBuilder.RequireInput("list", context);
            SharePointConnectionBuilder.RequireInput("template", context);
            SharePointConnectionBuilder.RequireInput("description", context);
            string listName = context.GetInput("list");
            try
            {
                // The template name goes through GetListTemplateId, then RSBUtils.GetAsLong, and
                // is cast to int for Update.
                lists.Update(listName, context.GetInput("description"), (int)RSBUtils.GetAsLong(SharePointConnectionBuilder.GetListTemplateId(SharePointConnectionBuilder.GetInputOrDefault("template", context, "GenericList"))));
                created = true;
                SharePointConnectionBuilder.LogConnectionDetails(context, lists);
                // Each property is sent only when its input is non-empty, and always in this fixed
                // order. The first failing Insert stops the remaining ones and jumps to the catch.
                if (!StringUtil.IsNullOrEmpty(context.GetInput("allowmultiresponses")))
                {
                    lists.Insert(listName, "AllowMultiResponses", context.GetInput("allowmultiresponses"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, lists);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("direction")))
                {
                    lists.Insert(listName, "Direction", context.GetInput("direction"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, lists);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("enableassignedtoemail")))
                {
                    lists.Insert(listName, "EnableAssignedToEmail", context.GetInput("enableassignedtoemail"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, lists);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("enableattachments")))
                {
                    lists.Insert(listName, "EnableAttachments", context.GetInput("enableattachments"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, lists);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("enablemoderation")))
                {
                    lists.Insert(listName, "EnableModeration", context.GetInput("enablemoderation"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, lists);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("enableversioning")))
                {
                    lists.Insert(listName, "EnableVersioning", context.GetInput("enableversioning"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, lists);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("hidden")))
                {
                    lists.Insert(listName, "Hidden", context.GetInput("hidden"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, lists);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("multipledatalist")))
                {
                    lists.Insert(listName, "MultipleDataList", context.GetInput("multipledatalist"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, lists);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("ordered")))
                {
                    lists.Insert(listName, "Ordered", context.GetInput("ordered"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, lists);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("showuser")))
                {
                    lists.Insert(listName, "ShowUser", context.GetInput("showuser"));
                    SharePointConnectionBuilder.LogConnectionDetails(context, lists);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("columns")))
                {
                    // Column definitions come from ColumnReader.J, given the AE() value of the
                    // context's connection object and the columns input.
                    RSBItem[] columns = ColumnReader.J(((ConnectionInfo)this.context.GetObject("connection")).AE(), context.GetInput("columns"), "", "", true, true);
                    for (int i = 0; i < columns.Length; i++)
                    {
                        // Each column becomes attributes at index i. ColumnSize is renamed
                        // MaxLength, and a missing attribute is stored as an empty string, which
                        // AddListColumnsOperation treats as not set.
                        this.item.SetAttr("ColumnName", StringUtil.IfEmpty(columns[i].GetAttr("ColumnName"), ""), i);
                        this.item.SetAttr("DisplayName", StringUtil.IfEmpty(columns[i].GetAttr("DisplayName"), ""), i);
                        this.item.SetAttr("DefaultValue", StringUtil.IfEmpty(columns[i].GetAttr("DefaultValue"), ""), i);
                        this.item.SetAttr("ColumnType", StringUtil.IfEmpty(columns[i].GetAttr("ColumnType"), ""), i);
                        this.item.SetAttr("MaxLength", StringUtil.IfEmpty(columns[i].GetAttr("ColumnSize"), ""), i);
                        this.item.SetAttr("PrimaryKey", StringUtil.IfEmpty(columns[i].GetAttr("PrimaryKey"), ""), i);
                        this.item.SetAttr("ReadOnly", StringUtil.IfEmpty(columns[i].GetAttr("ReadOnly"), ""), i);
                        this.item.SetAttr("Required", StringUtil.IfEmpty(columns[i].GetAttr("Required"), ""), i);
                    }
                    ((IOperationCaller)context).Call(new AddListColumnsOperation(), this.item);
                }
            }
            catch (Exception ex)
            {
                // A failure before Update succeeded skips PublishList. After that point, any
                // failure in a property Insert or in the column step triggers it.
                if (created)
                {
                    ((IOperationCaller)context).Call(new PublishList(), this.item);
                }
                SharePointConnectionBuilder.LogConnectionFailure(context, lists, ex);
                SharePointConnectionBuilder.ThrowMappedError(context, ex);
            }
            // Reached after the try completes; the message names the list input.
            context.SetOutput("result", "true");
            context.PushItem("Successfully created list " + context.GetInput("list"), null);
        }

        public string Info()
        {
            return "";
        }

        public void R(string name, string title, string type, bool hidden, string id)
        {
        }

        public void v(string name, string title, string url, string type, string id)
        {
        }

        public void Z(string name, string title, string url, string type, int count)
        {
        }

        public void Qu(int code, string message)
        {
        }

        public void H(string name, int index, int count, string title, string description, string url, string type, int template, string id)
        {
        }

        public void QR(string name, string value)
        {
        }

        public void dH(string name, string title, string url, string type)
        {
        }

        /// <summary>
        /// Hands bytes to BlobUploader.c and keeps its result in handled[0]. Exceptions are
        /// swallowed.
        /// </summary>
        public void xH(byte[] data, string name, string type, string path, bool[] handled)
        {
            try
            {
                handled[0] = BlobUploader.c(this.context, data, handled[0]);
            }
            catch (Exception)
            {
            }
        }

        public void pN(string message)
        {
        }
    }
}
