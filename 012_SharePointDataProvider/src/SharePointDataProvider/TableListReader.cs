/*
 * Emits the list of tables for the connection. When CacheWriter.gr holds, it fetches the site's
 * lists into pendingBatch through OnResultReceived and emits one TABLE row per list. When nD
 * reports showversionviews and gi holds, it fetches again and emits one "_Versions" VIEW row per
 * list. ColumnMetadataReader reads these values back as "internaltablename", "basetemplate",
 * "isversionview" and "originaltablename".
 */
namespace SharePointDataProvider {
    class TableListReader : SqlOperationBase, IOperation, IResultSink {
        public void Execute(RequestContext a) {
            Initialize(a);
            if (CacheWriter.gr(a)) {
                // Cleared before each fetch because OnResultReceived only appends. Without this,
                // the version pass would also include the rows from the table pass.
                pendingBatch.Clear();
                ((DefinitionRegistrar)a).Go(new ListTableOperation(), requestParams, this);
                this.AddTableDescriptors();
            }
            bool e = this.connection.nD("showversionviews", false);
            if (e && CacheWriter.gi(a)) {
                pendingBatch.Clear();
                ((DefinitionRegistrar)a).Go(new ListTableOperation(), requestParams, this);
                this.AddVersionDescriptors();
            }
        }
        public void AddTableDescriptors() {
            // A fresh map per call, so MakeUnique sees only the names from this pass.
            ListTemplateMap a = new ListTemplateMap();
            bool e = StringHelper.ToBoolean(this.connection.GetConnectionProperty("usesimplenames"), false);
            for (int f = 0;f < pendingBatch.d(); f++) {
                ResultRow k = (ResultRow)pendingBatch.M(f);
                string l = "";
                if (e) {
                    l = StringHelper.nd(k.s("title"));
                }
                else {
                    l = StringHelper.nh(k.s("title"));
                }
                // tablename is the derived display name. internaltablename keeps the raw title
                // that SharePoint calls use.
                l = MakeUnique(l, a);
                serviceContext.SetOutputValue("tablename", l);
                serviceContext.SetOutputValue("TableType", "TABLE");
                serviceContext.SetOutputValue("originaltablename", "");
                serviceContext.SetOutputValue("isversionview", "false");
                serviceContext.SetOutputValue("originaltableid", k.s("id"));
                serviceContext.SetOutputValue("internaltablename", k.s("title"));
                serviceContext.SetOutputValue("itemcount", k.s("itemcount"));
                // Missing values are emitted as empty strings, so each column is always present.
                if (k.s("basetemplate") != null) {
                    serviceContext.SetOutputValue("basetemplate", k.s("basetemplate"));
                }
                else {
                    serviceContext.SetOutputValue("basetemplate", "");
                }
                if (k.s("defaultviewurl") != null) {
                    serviceContext.SetOutputValue("defaultviewurl", k.s("defaultviewurl"));
                }
                else {
                    serviceContext.SetOutputValue("defaultviewurl", "");
                }
                serviceContext.SetOutputValue("BaseCatalogName", this.connection.GetCatalogName());
                serviceContext.SetOutputValue("BaseSchemaName", this.connection.GetSchemaName());
                serviceContext.PushOutput();
            }
        }
        public void AddVersionDescriptors() {
            ListTemplateMap a = new ListTemplateMap();
            bool e = StringHelper.ToBoolean(this.connection.GetConnectionProperty("usesimplenames"), false);
            for (int f = 0;f < pendingBatch.d(); f++) {
                ResultRow k = (ResultRow)pendingBatch.M(f);
                string l;
                if (e) {
                    l = StringHelper.nd(k.s("title"));
                }
                else {
                    l = StringHelper.nh(k.s("title"));
                }
                l = MakeUnique(l, a);
                // For example, a list titled "Tasks" gives internal name "Tasks_Versions",
                // tablename from MakeUnique plus "_Versions", and originaltablename "Tasks".
                // ColumnMetadataReader uses originaltablename to read fields from the original
                // list.
                serviceContext.SetOutputValue("internaltablename", k.s("title") + "_Versions");
                serviceContext.SetOutputValue("tablename", l + "_Versions");
                serviceContext.SetOutputValue("originaltablename", k.s("title"));
                serviceContext.SetOutputValue("isversionview", "true");
                serviceContext.SetOutputValue("originaltableid", k.s("id"));
                serviceContext.SetOutputValue("TableType", "VIEW");
                serviceContext.SetOutputValue("itemcount", k.s("itemcount"));
                if (k.s("basetemplate") != null) {
                    serviceContext.SetOutputValue("basetemplate", k.s("basetemplate"));
                }
                else {
                    serviceContext.SetOutputValue("basetemplate", "");
                }
                if (k.s("defaultviewurl") != null) {
                    serviceContext.SetOutputValue("defaultviewurl", k.s("defaultviewurl"));
                }
                else {
                    serviceContext.SetOutputValue("defaultviewurl", "");
                }
                serviceContext.SetOutputValue("BaseCatalogName", this.connection.GetCatalogName());
                serviceContext.SetOutputValue("BaseSchemaName", this.connection.GetSchemaName());
                serviceContext.PushOutput();
            }
        }
        public string GetDefaultPrefix() {
            string a = "";
            return a;
        }
        /// <summary>
        /// Unwraps each result through w and appends it, in arrival order.
        /// </summary>
        public void OnResultReceived(ConnectionParameters a) {
            ResultRow e = ((ResultWrapper)a).w();
            pendingBatch.Add(e);
        }
    }
}
