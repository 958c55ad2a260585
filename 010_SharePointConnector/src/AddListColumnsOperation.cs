/*
 * Stages one column definition on a StreamProxy for each ColumnName input, then sends them all for
 * the named list in a single Remove call. Each column's optional settings are read at the same
 * index i as its ColumnName, so callers must keep the parallel inputs aligned. CreateListOperation
 * runs this operation with an item whose indexed attributes it fills from ColumnReader.J. Only xH
 * among the IListCallback members does anything, forwarding bytes to BlobUploader.c with the
 * stored context.
 */
using System;
using RSSBus;

namespace SharePointConnector
{
    internal class AddListColumnsOperation : RSBOperation, IListCallback
    {
        // Fields
        private RSBContext context;

        // Methods
        public void Exec(RSBContext context)
        {
            this.context = context;
            StreamProxy columns = new StreamProxy(this);
            SharePointConnectionBuilder.ConfigureConnection(context, columns);
            // list is not checked here; a null or empty value is passed to Remove as is.
            string listName = context.GetInput("list");
            int inputCount = context.GetInputCount("ColumnName");
            for (int i = 0; i < inputCount; i++)
            {
                string columnName = context.GetInput("ColumnName", i);
                columns.AddItem();
                // AddItem appends, so count minus one addresses the column just added; every
                // setter below uses this index.
                int index = columns.GetItemCount() - 1;
                columns.SetItemKey(index, columnName);
                // Falls back to the column name when DisplayName is empty. For example, ColumnName
                // Price with no DisplayName is labelled Price.
                columns.SetItemLabel(index, StringUtil.IsNullOrEmpty(context.GetInput("DisplayName", i)) ? columnName : context.GetInput("DisplayName", i));
                if (!StringUtil.IsNullOrEmpty(context.GetInput("DefaultValue", i)))
                {
                    columns.SetItemTitle(index, context.GetInput("DefaultValue", i));
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("ColumnType", i)))
                {
                    // ColumnType is translated with MapFieldType before it is stored, not passed
                    // through raw.
                    columns.SetItemText(index, SharePointConnectionBuilder.MapFieldType(context.GetInput("ColumnType", i)));
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("MaxLength", i)))
                {
                    // MaxLength is parsed with StringUtil.ParseInt, which is given 2000 as its
                    // second argument.
                    int maxLength = StringUtil.ParseInt(context.GetInput("MaxLength", i), 2000);
                    columns.SetItemRank(index, maxLength);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("PrimaryKey", i)))
                {
                    // This flag and the two below are set only when their input is non-empty; each
                    // is parsed with ToBool and false as the fallback. Absent inputs leave the
                    // proxy's own value for that column.
                    bool isPrimaryKey = StringUtil.ToBool(context.GetInput("PrimaryKey", i), false);
                    columns.SetItemEnabled(index, isPrimaryKey);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("ReadOnly", i)))
                {
                    bool isReadOnly = StringUtil.ToBool(context.GetInput("ReadOnly", i), false);
                    columns.SetItemLocked(index, isReadOnly);
                }
                if (!StringUtil.IsNullOrEmpty(context.GetInput("Required", i)))
                {
                    bool isRequired = StringUtil.ToBool(context.GetInput("Required", i), false);
                    columns.SetItemVisible(index, isRequired);
                }
                // Every column gets weight 0.
                columns.SetItemWeight(index, 0);
            }
            try
            {
                // Only ConnectionException is caught and mapped. Other exceptions propagate
                // without being mapped, and failures are not logged here.
                columns.Remove(listName);
            }
            catch (ConnectionException connectionException)
            {
                SharePointConnectionBuilder.ThrowMappedError(context, connectionException);
            }
            // Uses the capitalised Result key with the value Success, unlike the lower-case result
            // "true" in the other operations.
            context.SetOutput("Result", "Success");
            context.PushItem();
        }

        public string Info()
        {
            return null;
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

        /// <summary>
        /// Sends received bytes to BlobUploader.c and keeps its return in handled[0]. Exceptions
        /// are caught and ignored.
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

        public void QR(string name, string value)
        {
        }

        public void dH(string name, string title, string url, string type)
        {
        }
    }
}
