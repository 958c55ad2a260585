namespace SharePointDataProvider {
    /// <summary>
    /// Lists site lists as tables and, when showversionviews is on, also as "_Versions" views.
    /// </summary>
    class TableListReader : SqlOperationBase, IOperation, IResultSink {
        public void Execute(RequestContext a) {
            Initialize(a);
            // The batch is cleared before each listing, so table rows and version rows never mix.
            if (CacheWriter.gr(a)) {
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
                // Names are made unique within one pass; the version pass uses its own map, so it
                // keeps the same base names as the tables.
                l = MakeUnique(l, a);
                serviceContext.ab("tablename", l);
                serviceContext.ab("TableType", "TABLE");
                serviceContext.ab("originaltablename", "");
                serviceContext.ab("isversionview", "false");
                // Keeps the list's id and title so later column and query requests can reach the
                // list even after the name has been simplified or made unique.
                serviceContext.ab("originaltableid", k.s("id"));
                serviceContext.ab("internaltablename", k.s("title"));
                serviceContext.ab("itemcount", k.s("itemcount"));
                if (k.s("basetemplate") != null) {
                    serviceContext.ab("basetemplate", k.s("basetemplate"));
                }
                else {
                    serviceContext.ab("basetemplate", "");
                }
                if (k.s("defaultviewurl") != null) {
                    serviceContext.ab("defaultviewurl", k.s("defaultviewurl"));
                }
                else {
                    serviceContext.ab("defaultviewurl", "");
                }
                serviceContext.ab("BaseCatalogName", this.connection.GetCatalogName());
                serviceContext.ab("BaseSchemaName", this.connection.GetSchemaName());
                serviceContext.mV();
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
                // The view name is the table name plus "_Versions", and originaltablename points
                // back at the list. ColumnMetadataReader uses this link to read the original
                // list's fields.
                serviceContext.ab("internaltablename", k.s("title") + "_Versions");
                serviceContext.ab("tablename", l + "_Versions");
                serviceContext.ab("originaltablename", k.s("title"));
                serviceContext.ab("isversionview", "true");
                serviceContext.ab("originaltableid", k.s("id"));
                serviceContext.ab("TableType", "VIEW");
                serviceContext.ab("itemcount", k.s("itemcount"));
                if (k.s("basetemplate") != null) {
                    serviceContext.ab("basetemplate", k.s("basetemplate"));
                }
                else {
                    serviceContext.ab("basetemplate", "");
                }
                if (k.s("defaultviewurl") != null) {
                    serviceContext.ab("defaultviewurl", k.s("defaultviewurl"));
                }
                else {
                    serviceContext.ab("defaultviewurl", "");
                }
                serviceContext.ab("BaseCatalogName", this.connection.GetCatalogName());
                serviceContext.ab("BaseSchemaName", this.connection.GetSchemaName());
                serviceContext.mV();
            }
        }
        public string GetDefaultPrefix() {
            string a = "";
            return a;
        }
        public void OnResultReceived(ConnectionParameters a) {
            ResultRow e = ((ResultWrapper)a).w();
            pendingBatch.Add(e);
        }
    }
}
