/*
 * Describes the columns of one SharePoint list as metadata rows. Execute resolves the requested
 * name through the schema record, which gives the internal name, the base template and the
 * version-view flag. It then clears pendingBatch and runs a field-listing operation whose rows
 * arrive through OnResultReceived into pendingBatch. For version views on online editions it adds
 * VersionID and VersionLabel fields. BuildColumnMetadata turns each collected field into an output
 * row: it filters and names fields by connection properties, maps field types, adds _ID companion
 * columns, renames duplicates, and pushes each row through serviceContext.
 */
using System;
namespace SharePointDataProvider {
    class ColumnMetadataReader : SqlOperationBase, IOperation, IResultSink {
        public void Execute(RequestContext a) {
            Initialize(a);
            // Holds the original list name, and only for a version view; otherwise it stays empty
            // and the requested list is read.
            string f = "";
            string k = a.GetInputValue("List");
            requestParams.SetValue("List", a.GetInputValue("List"));
            // Base template of the list, passed to BuildColumnMetadata, where "DocumentLibrary"
            // changes how FileRef is treated.
            string l = "";
            try {
                ISchemaRecord x = this.connection.E(null, null, k, true);
                // When the schema record does not contain the list, both "list" and "query:table"
                // stay unset here and the fallback below fills them.
                if (x.ContainsTable(k)) {
                    requestParams.SetValue("list", x.GetExtraInfo(k, "internaltablename"));
                    requestParams.SetValue("query:table", x.GetExtraInfo(k, "internaltablename"));
                    l = StringHelper.qd(x.GetExtraInfo(k, "basetemplate"), "");
                    this.isVersionView = StringHelper.ToBoolean(x.GetExtraInfo(k, "isversionview"), false);
                    if (this.isVersionView) {
                        f = x.GetExtraInfo(k, "originaltablename");
                    }
                }
            }
            catch (Exception exception) {
                // Any failure while reading the schema is rethrown as a "SharePoint Exception"
                // that carries the original message.
                throw ExceptionFactory.Create("SharePoint Exception", ExceptionDetails.GetMessage(exception), new object[0]);
            }
            // Falls back to the name as given. For example, if k is "Tasks" and no internal name
            // was found, both "list" and "query:table" become "Tasks".
            if (StringHelper.IsNullOrEmpty(requestParams.GetValue("list"))) {
                requestParams.SetValue("list", k);
                requestParams.SetValue("query:table", k);
            }
            // Fields from earlier calls are cleared first, because OnResultReceived appends to this same
            // batch.
            pendingBatch.Clear();
            // Only a version view with a known original table reads its fields from that original
            // list; everything else reads the fields of the requested list (ListItemsOperation is
            // spsDescribeList, Lists GetList).
            if (this.isVersionView && !StringHelper.IsNullOrEmpty(f)) {
                // Only "list" is switched to the original list, so fields come from it while
                // "query:table" still names the version view.
                requestParams.SetValue("list", f);
                ((DefinitionRegistrar)a).Go(new ListFieldsOperation(), requestParams, this);
                string ab = requestParams.GetValue("edition");
                // The two extra fields are added only for the edition values "sharepointonline" or
                // "online", compared case-sensitively.
                if (ab.Equals("sharepointonline") || ab.Equals("online")) {
                    ConnectionParameters af = RecordFactory.A();
                    af.SetValue("hidden", "false");
                    af.SetValue("iskey", "false");
                    af.SetValue("isreadonly", "true");
                    af.SetValue("name", "VersionID");
                    af.SetValue("displayname", "Version ID");
                    af.SetValue("description", "The version id of current item.");
                    af.SetValue("type", "integer");
                    af.SetValue("IsNullable", "true");
                    // Added after Go returns, so these two synthetic fields follow whatever fields
                    // OnResultReceived had collected by then.
                    pendingBatch.Add(af);
                    ConnectionParameters ah = RecordFactory.A();
                    ah.SetValue("hidden", "false");
                    ah.SetValue("iskey", "false");
                    ah.SetValue("isreadonly", "true");
                    ah.SetValue("name", "VersionLabel");
                    ah.SetValue("displayname", "Version Label");
                    ah.SetValue("description", "The version label of current item.");
                    ah.SetValue("type", "text");
                    ah.SetValue("IsNullable", "true");
                    pendingBatch.Add(ah);
                }
            }
            else {
                ((DefinitionRegistrar)a).Go(new ListItemsOperation(), requestParams, this);
            }
            // k is the list name as requested, not the resolved internal name; BuildColumnMetadata
            // compares it against "calendar" and "pages".
            BuildColumnMetadata(k, l);
        }
        /// <summary>
        /// a is the requested list name and f is the base template. Reads every field from
        /// pendingBatch and builds the rows in k in the same order. It also indexes those rows by
        /// column name in l, so the pass after the loop can rename duplicates before anything is
        /// pushed.
        /// </summary>
        public void BuildColumnMetadata(string a, string f) {
            ItemList<ConnectionParameters> k = new ItemList<ConnectionParameters>();
            StringMap<string, ItemList<ConnectionParameters>> l = new StringMap<string, ItemList<ConnectionParameters>>();
            // Defaults when a property is unset: hidden columns are left out, predefined
            // (base-type) columns are kept, lookup and user columns are kept, _ID columns are
            // created, and internal names are used instead of display names.
            bool x = StringHelper.ToBoolean(this.connection.GetConnectionProperty("showhiddencolumns"), false);
            bool z = StringHelper.ToBoolean(this.connection.GetConnectionProperty("showpredefinedcolumns"), true);
            bool ab = StringHelper.ToBoolean(this.connection.GetConnectionProperty("usesimplenames"), false);
            bool ae = StringHelper.ToBoolean(this.connection.GetConnectionProperty("IncludeLookupColumns"), true);
            bool af = StringHelper.ToBoolean(this.connection.GetConnectionProperty("usedisplaynames"), false);
            bool ah = StringHelper.ToBoolean(this.connection.GetConnectionProperty("createidcolumns"), true);
            bool ak = StringHelper.ToBoolean(this.connection.GetConnectionProperty("appendInternalName"), false);
            string ax = this.connection.GetConnectionProperty("calculateddatatype");
            if (StringHelper.IsNullOrEmpty(ax)) {
                ax = "Calculated";
            }
            // Lowercased so it can be compared with the lowercased field types below, for example
            // "calculated".
            ax = ax.ToLower();
            for (int i = 0; i < pendingBatch.d(); i++) {
                ConnectionParameters bb = (ConnectionParameters)pendingBatch.M(i);
                bool bc = StringHelper.ToBoolean(bb.GetValue("iskey"), false);
                bool be = StringHelper.ToBoolean(bb.GetValue("hidden"), false);
                bool bf = StringHelper.ToBoolean(bb.GetValue("frombasetype"), false);
                int bi = StringHelper.ToInt(bb.GetValue("columnsize"), 0);
                string bk = bb.GetValue("displayname");
                string bm = bb.GetValue("name");
                // Uses the internal name unless usedisplaynames is on and a display name exists.
                // For example, name "Title" with display name "Item Title" gives "Title" when the
                // property is off.
                if (StringHelper.IsNullOrEmpty(bk) || !af) {
                    bk = bm;
                }
                // With display names on, a field displayed as "title" is kept only if its internal
                // name is also "title". For example, display "Title" with internal "LinkTitle" is
                // skipped entirely.
                if (!af || !IsTitleColumn(bk) || IsTitleColumnWithInternalName(bk, bm)) {
                    // Key columns, and FileRef in a document library, are never dropped by the
                    // hidden or predefined filters.
                    if (!(bc || f.Equals("DocumentLibrary") && bk.ToLower().Equals("fileref"))) {
                        if (be && !x) {
                            continue;
                        }
                        if (bf && !z) {
                            continue;
                        }
                    }
                    if (ab) {
                        bk = StringHelper.nd(bk);
                    }
                    else {
                        bk = StringHelper.nh(bk);
                    }
                    string bn = bb.GetValue("type").ToLower();
                    ConnectionParameters bo = serviceContext.mH();
                    // Only "user" and "lookup" fields are dropped when IncludeLookupColumns is
                    // off; "lookupmulti" and "taxonomyfieldtype" are still kept.
                    if (bn.Equals("user") || bn.Equals("lookup")) {
                        if (!ae) {
                            continue;
                        }
                    }
                    bo.SetValue("BaseCatalogName", this.connection.GetCatalogName());
                    bo.SetValue("BaseSchemaName", this.connection.GetSchemaName());
                    bo.SetValue("hidden", StringHelper.ToBooleanText(be));
                    bo.SetValue("other:frombasetype", StringHelper.ToBooleanText(bf));
                    bo.SetValue("other:datasourcedatatype", bb.GetValue("type"));
                    bo.SetValue("other:displayname", bk);
                    // In a document library, FileRef is reported as a key even when the field
                    // itself is not flagged as one.
                    if (f.Equals("DocumentLibrary") && bk.ToLower().Equals("fileref")) {
                        bo.SetValue("IsKey", "true");
                    }
                    else {
                        bo.SetValue("IsKey", StringHelper.ToBooleanText(bc));
                    }
                    // The "basename" field is always reported as writable, whatever its readonly
                    // flag says.
                    if (StringHelper.EqualsIgnoreCase("basename", bm)) {
                        bo.SetValue("IsReadOnly", "false");
                    }
                    else {
                        bo.SetValue("IsReadOnly", StringHelper.ToBooleanText(StringHelper.ToBoolean(bb.GetValue("readonly"), false)));
                    }
                    bo.SetValue("internalcolumnname", bm);
                    bo.SetValue("ColumnName", bk);
                    bo.SetValue("Description", bk + " of type " + bb.GetValue("type"));
                    // A custom calculateddatatype applies to every calculated type. For example,
                    // with "String" set, "Calculated(Number)" becomes "string". With the default
                    // "Calculated", the number, currency and datetime forms map like their base
                    // types, and other calculated forms fall through to "string".
                    if (bn.StartsWith("calculated") && !ax.Equals("calculated")) {
                        bo.SetValue("DataTypeName", ax);
                    }
                    else if (bn.Equals("number") || bn.Equals("calculated(number)")) {
                        bo.SetValue("DataTypeName", "double");
                    }
                    else if (bn.Equals("currency") || bn.Equals("calculated(currency)")) {
                        bo.SetValue("DataTypeName", "decimal");
                    }
                    else if ((bn.Equals("integer") || bn.Equals("counter")) && !a.ToLower().Equals("calendar")) {
                        bo.SetValue("DataTypeName", "int");
                    }
                    else if (bn.Equals("boolean")) {
                        bo.SetValue("DataTypeName", "boolean");
                    }
                    else if (bn.Equals("datetime") || bn.Equals("calculated(datetime)")) {
                        bo.SetValue("DataTypeName", "datetime");
                    }
                    else if (bn.Equals("note")) {
                        bo.SetValue("DataTypeName", "string");
                        // Note fields get the largest int value as their size, which marks them as
                        // unbounded text.
                        bo.SetValue("ColumnSize", 2147483647 + "");
                    }
                    else if (bn.Equals("text")) {
                        bo.SetValue("DataTypeName", "string");
                        bo.SetValue("ColumnSize", "255");
                    }
                    else {
                        bo.SetValue("DataTypeName", "string");
                        if (bi > 0) {
                            bo.SetValue("ColumnSize", StringHelper.ql(bi));
                        }
                    }
                    // In the "pages" list, the page content columns get a size of 10000, replacing
                    // any size set above.
                    if (a.ToLower().Equals("pages") && (StringHelper.nd(bk).ToLower().Equals("page_content") || StringHelper.nd(bk).ToLower().Equals("publishingpagecontent"))) {
                        bo.SetValue("ColumnSize", "10000");
                    }
                    // Key columns are non-nullable and all others are nullable.
                    bo.SetValue("IsNullable", StringHelper.ToBooleanText(!bc));
                    k.Add(bo);
                    // Keyed by the final column name, which equals "other:displayname", so fields
                    // that end up with the same name share one list for the duplicate pass.
                    if (l.l(bk) == null) {
                        ItemList<ConnectionParameters> bq = new ItemList<ConnectionParameters>();
                        bq.Add(bo);
                        l.N(bo.GetValue("other:displayname"), bq);
                    }
                    else {
                        ItemList<ConnectionParameters> bq = l.l(bk);
                        bq.Add(bo);
                    }
                    // Adds a companion integer column for lookup-like fields. For example, a user
                    // field "Author" also yields "Author_ID" with source type "user_id" and the
                    // same internal name. It joins the same duplicate grouping.
                    if (ah && (bn.Equals("lookupmulti") || bn.Equals("lookup") || bn.Equals("user") || bn.Equals("taxonomyfieldtype"))) {
                        bo = serviceContext.mH();
                        bk += "_ID";
                        bo.SetValue("BaseCatalogName", this.connection.GetCatalogName());
                        bo.SetValue("BaseSchemaName", this.connection.GetSchemaName());
                        bo.SetValue("hidden", StringHelper.ToBooleanText(be));
                        bo.SetValue("other:frombasetype", StringHelper.ToBooleanText(bf));
                        bo.SetValue("other:datasourcedatatype", bb.GetValue("type") + "_id");
                        bo.SetValue("other:displayname", bk);
                        bo.SetValue("Filterable", bb.GetValue("filterable"));
                        bo.SetValue("IsKey", StringHelper.ToBooleanText(bc));
                        bo.SetValue("IsReadOnly", StringHelper.ToBooleanText(StringHelper.ToBoolean(bb.GetValue("readonly"), false)));
                        bo.SetValue("internalcolumnname", bm);
                        bo.SetValue("ColumnName", bk);
                        bo.SetValue("Description", "The id value of " + bm + ".");
                        bo.SetValue("DataTypeName", "int");
                        bo.SetValue("IsNullable", StringHelper.ToBooleanText(!bc));
                        k.Add(bo);
                        if (l.l(bk) == null) {
                            ItemList<ConnectionParameters> bq = new ItemList<ConnectionParameters>();
                            bq.Add(bo);
                            l.N(bo.GetValue("other:displayname"), bq);
                        }
                        else {
                            ItemList<ConnectionParameters> bq = l.l(bk);
                            bq.Add(bo);
                        }
                    }
                }
            }
            // Only groups with more than one column are renamed. The first keeps its name and
            // later ones get their 1-based position appended, for example "Status", "Status2",
            // "Status3". When appendInternalName and usedisplaynames are both on, base-type
            // columns instead get "_" plus their internal name, including the first one.
            GroupEnumerator bx = l.X();
            while (bx.JG()) {
                string by = (string)bx.Jn();
                if (l.l(by).Hm() > 1) {
                    ItemList<ConnectionParameters> cb = l.l(by);
                    for (int ce = 0; ce < cb.Hm(); ce++) {
                        ConnectionParameters bo = cb.am(ce);
                        string cf = bo.GetValue("other:displayname");
                        if (ak && af && StringHelper.ToBoolean(bo.GetValue("other:frombasetype"), false)) {
                            cf = cf + "_" + bo.GetValue("internalcolumnname");
                        }
                        else if (ce > 0) {
                            cf = cf + (ce + 1);
                        }
                        bo.SetValue("other:displayname", cf);
                        bo.SetValue("ColumnName", cf);
                    }
                }
            }
            // Rows are pushed in the order of k, and they carry any names changed by the duplicate
            // pass, because the same objects are held in both k and l.
            using (ItemEnumerator<ConnectionParameters> cx = k.j()) {
                while (cx.MoveNext()) {
                    ConnectionParameters bo = cx.Current;
                    ConnectionParameters ck = serviceContext.mr();
                    ck.mo("*");
                    ck.mZ(bo);
                    serviceContext.PushOutput();
                }
            }
        }
        public string GetDefaultPrefix() {
            string a = "";
            return a;
        }
        /// <summary>
        /// Set by Execute from the schema record and read there to choose which list the fields
        /// come from.
        /// </summary>
        bool isVersionView = false;
        /// <summary>
        /// Matched case-insensitively by IsTitleColumn. Entries pair by index with
        /// titleInternalNames.
        /// </summary>
        static String[] titleColumnNames = new string[] {"title"};
        bool IsTitleColumn(string a) {
            bool f = false;
            for (int k = 0;k < titleColumnNames.Length; k++) {
                f |= StringSlicer.EqualsIgnoreCase(a, titleColumnNames[k]);
            }
            return f;
        }
        static String[] titleInternalNames = new string[] {"title"};
        /// <summary>
        /// True only when both names match the entries at the same index; the loop bound assumes
        /// both arrays have the same length.
        /// </summary>
        bool IsTitleColumnWithInternalName(string a, string f) {
            bool k = false;
            for (int l = 0;l < titleColumnNames.Length; l++) {
                k |= StringSlicer.EqualsIgnoreCase(a, titleColumnNames[l]) && StringSlicer.EqualsIgnoreCase(f, titleInternalNames[l]);
            }
            return k;
        }
        /// <summary>
        /// Receives each field row produced by the operation that Execute starts. Key fields go
        /// through X at index 0, and all other fields are appended with Add.
        /// </summary>
        public void OnResultReceived(ConnectionParameters a) {
            if (StringHelper.ToBoolean(a.GetValue("iskey"), false)) {
                pendingBatch.X(a, 0);
            }
            else {
                pendingBatch.Add(a);
            }
        }
    }
}
