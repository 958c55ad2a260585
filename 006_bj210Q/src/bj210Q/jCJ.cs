using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using EvdeFen.Sql;
namespace bj210Q
{
    /// <summary>
    /// Orders kZT entries in two tiers: entries with listedFirst set come before entries without
    /// it, and within a tier the lowercased names decide, so "Beta" sorts after "alpha" whatever
    /// their case.
    /// </summary>
    class kZT : IComparer
    {
        private readonly bool listedFirst;
        private readonly string name;
        public int Compare(object x, object y) {
            // Arguments that are not kZT compare as equal instead of reaching the casts below,
            // which would throw InvalidCastException.
            if(!(x is kZT) || !(y is kZT)) {
            
                return 0;
            }
            
            kZT left = (kZT)x;
            kZT right = (kZT)y;
            
            // Only a mismatch in listedFirst decides here; when both flags agree, control falls
            // through to the name comparison.
            if(left.listedFirst && !right.listedFirst) {
            
                return -1;
            }
            
            if(!left.listedFirst && right.listedFirst) {
            
                return 1;
            }
            
            // Both names are lowercased first, so "Status" and "status" tie and case alone never
            // changes the order.
            string leftName = left.j().ToLower();
            string rightName = right.j().ToLower();
            return Vo.CompareOrdinal(leftName, rightName);
        }
        
        public string j() {
        
            return  this.name;
        }
    }
    
    /// <summary>
    /// Holds one name with its alias, its SqlTable and a ComparisonType; each setter just
    /// overwrites the previous value.
    /// </summary>
    class kZp
    {
        private string name;
        private string alias;
        private SqlTable table;
    
        /// <summary>
        /// Stays NONE until h is called.
        /// </summary>
        private ComparisonType comparison = ComparisonType.NONE;
        private FMq<string> values = null;
    
        public string j() {
        
            return  this.name;
        }
        
        public void l(string value) {
        
            this.name = value;
        }
        
        public void h(ComparisonType value) {
        
            this.comparison = value;
        }
        
        public void v(string value) {
        
            this.alias = value;
        }
        
        public SqlTable n() {
        
            return table;
        }
        
        public void y(SqlTable value) {
        
            table = value;
        }
    }
    
    class kZG
    {
    }
    
    class kZL : TableSettings
    {
        private PagingSetup helper;
    
        /// <summary>
        /// P runs before the PagingSetup helper is created, so the helper is built from the
        /// settings as P leaves them; U and then r are called on it.
        /// </summary>
        public override void uQ(OperationContext context, IDataConnection connection, ValueRow settings) {
        
            this.P(context, connection, settings);
            helper = new PagingSetup(context, connection, settings);
            helper.U();
            helper.r();
            this.b("notifyUsers", false);
            this.b("PageSize", false);
            this.b("IgnorePermissionsErrors", false);
            this.b("_noCriteriaSpecified", false);
            this.b("Timezone", false);
            this.b("UseDefaultOrderBy", false);
        
            // JSESSIONID is appended to the existing comma-separated list, so "token" becomes
            // "token,JSESSIONID". When the setting is missing, ValueOrDefault supplies "" and the
            // stored value is ",JSESSIONID" with a leading comma. Calling uQ again on the same
            // settings appends another copy.
            string responseAttributes = Vo.ValueOrDefault(settings.GetValue("sensitiveresponseattributes"), "");
            settings.SetValue("sensitiveresponseattributes", responseAttributes + ",JSESSIONID");
        
            string urlParams = Vo.ValueOrDefault(settings.GetValue("sensitiveurlparams"), "");
            settings.SetValue("sensitiveurlparams", urlParams + ",JSESSIONID");
        }
    }
    
    /// <summary>
    /// Gathers custom-field values that can arrive under several row keys into one column per
    /// field, using the field map the context holds under "CustomFieldsType".
    /// </summary>
    class kZZ : ReplyRowHandler
    {
        private LookupMap<string, TableOperation.KG> customFieldTypes;
    
        public override void SN(OperationContext context) {
        
            // SN has to run before ST, because ST dereferences this map. The cast throws
            // InvalidCastException if the stored object is of another type.
            customFieldTypes = (LookupMap<string, TableOperation.KG>)context.GetObject("CustomFieldsType");
        }
        
        public override void ST(ValueRow row) {
        
            // Walks every key of the map. For each field, ReadValue builds the text and it is
            // written under the field's F column.
            kqn keys = customFieldTypes.GetKeys();
        
            while(keys.BV()) {
            
                string key = (string)keys.Bo();
                string columnName = customFieldTypes.Get(key).F;
                TableOperation.KG fieldType = customFieldTypes.Get(key);
                string value = this.ReadValue(fieldType, row);
            
                // An empty result leaves the row untouched, so an existing value in that column is
                // not overwritten with "".
                if(!Vo.IsNullOrEmpty(value)) {
                
                    row.SetValue(columnName, value);
                }
            }
        }
        
        /// <summary>
        /// Builds the text for one field from the row and returns "" when none of the expected keys
        /// is present.
        /// </summary>
        private string ReadValue(TableOperation.KG field, ValueRow row) {
        
            TextBuilder result = new TextBuilder();
        
            // Cascading selects are read as a parent plus an optional child. With A = "cf1",
            // "cf1_value" = "Europe" and "cf1_child_value" = "Spain", the result is
            // "Europe->Spain".
            if(field.Q == TableOperation.Kz.CASCADING_SELECT) {
            
                string key = field.A + "_value";
            
                if(row.CountOf(key) != 0) {
                
                    if(row.GetValue(key) != null) {
                    
                        result.BT(row.GetValue(key));
                    }
                
                    // The child key is checked only once the parent key exists. A parent key with
                    // a null value and a non-empty child yields "->Spain".
                    key = field.A + "_child_value";
                
                    if(row.CountOf(key) != 0) {
                    
                        string child = row.GetValue(key);
                    
                        if(!Vo.IsNullOrEmpty(child)) {
                        
                            result.BT("->").BT(child);
                        }
                    }
                }
            } else {
            
                // With no underscore in A, LastIndexOf returns -1, so wx is called at position 0.
                int lastUnderscore = field.A.LastIndexOf("_");
                TextBuilder indexedName = new TextBuilder(field.A);
                indexedName.wx(lastUnderscore + 1, "{0}_");
                string prefix = field.A + "_{0}_";
                // Candidates are tried in this order and the first one that yields anything wins;
                // the later ones are never read.
                string[] candidates = { field.A, indexedName.ToString(), prefix + "name", prefix + "value", field.A + "_name", field.A + "_value" };
            
                for(int i = 0; i < candidates.Length; i++) {
                    string candidate = candidates[i];
                
                    // A direct value on the candidate key ends the search at once.
                    if(row.GetValue(candidate) != null) {
                    
                        result.BT(row.GetValue(candidate));
                    
                        break;
                    }
                
                    // Otherwise the candidate is read as indexed. Vo.Format is called with 0, 1, 2
                    // and so on until CountOf finds no key, and the items are joined with commas,
                    // so items "a", "b", "c" give "a,b,c".
                    int index = 0;
                
                    while(row.CountOf(Vo.Format(candidate, new string[] { index + "" })) != 0) {
                    
                        string itemKey = Vo.Format(candidate, new string[] { index + "" });
                        string item = row.GetValue(itemKey);
                        result.BT((index == 0 ? item : "," + item));
                        index++;
                    }
                
                    // Any indexed item found stops the search; with none found, the next candidate
                    // is tried.
                    if(index != 0) {
                    
                        break;
                    }
                }
            }
        
            string text = result.ToString();
            return text;
        }
    }
    
    class DeleteOperation : DeleteOperationBase
    {
        /// <summary>
        /// Builds the statement, points Url at BaseUrl plus the built path, and stores the request
        /// body in "postdata", made from the builder's ckl and the table name.
        /// </summary>
        public override void Bk() {
        
            this.Builder.Build();
            // The statement must be built by Build() before GetPath() is read, since the URL suffix comes
            // from the built statement.
            this.Url = this.BaseUrl + this.Builder.GetPath();
            // The cast assumes Builder is a JqlQueryBuilder; any other builder throws
            // InvalidCastException here.
            this.Settings.SetValue("postdata", this.I(((JqlQueryBuilder)this.Builder).ckl, this.TableName, false, false, this.Context));
            this.I = true;
        }
    }
    
    class StoredProcedureOperation : TableOperation, IOperationStep
    {
        /// <summary>
        /// Picks one operation or step by operationName and pushes it onto the context with this
        /// operation's Settings.
        /// </summary>
        public void RunStep(OperationContext context) {
        
            // SetUp runs first because Settings and Connection are used right after it.
            this.SetUp(context);
            this.Settings.SetValue("IsStoredProcedure", "true");
            // The procedure is registered on the connection with constraintType and the operation
            // name before any branch is chosen.
            string operationName = context.GetSetting("operationName");
            this.Connection.SetProcedure(context.GetSetting("constraintType"), operationName);
        
            // Each branch is chosen through Vo.ao against a fixed operation name. A name that
            // matches none of them pushes nothing and the method just returns.
            if(Vo.ao(operationName, "ChangeIssueStatus")) {
            
                context.RunAndPush(new ChangeIssueStatusOperation(), this.Settings);
            } else if(Vo.ao(operationName, "GetOAuthAccessToken")) {
            
                // Each of the three OAuth operations chooses between an OAuth2 step and an OAuth1
                // step by UseOAuth2.
                if(this.UseOAuth2) {
                
                    context.RunAndPush(new GetOAuth2AccessTokenStep(), this.Settings);
                } else {
                
                    context.RunAndPush(new GetOAuth1AccessTokenStep(), this.Settings);
                }
            } else if(Vo.ao(operationName, "GetOAuthAuthorizationURL")) {
            
                if(this.UseOAuth2) {
                
                    // For OAuth2 authorization URLs, the audience and a consent prompt are written
                    // into Settings before the step is pushed with those Settings.
                    this.Settings.SetValue("param:audience", "api.atlassian.com");
                    this.Settings.SetValue("param:prompt", "consent");
                    context.RunAndPush(new GetOAuth2AuthorizationUrlStep(), this.Settings);
                } else {
                
                    context.RunAndPush(new GetOAuth1AuthorizationUrlStep(), this.Settings);
                }
            } else if(Vo.ao(operationName, "RefreshOAuthAccessToken")) {
            
                if(this.UseOAuth2) {
                
                    context.RunAndPush(new RefreshOAuth2AccessTokenStep(), this.Settings);
                } else {
                
                    context.RunAndPush(new RefreshOAuth1AccessTokenStep(), this.Settings);
                }
            } else if(Vo.ao(operationName, "DownloadAttachment")) {
            
                // Both attachment operations set errormessageencoding to null before they are
                // pushed.
                this.Settings.SetValue("errormessageencoding", null);
                context.RunAndPush(new DownloadAttachmentOperation(), this.Settings);
            } else if(Vo.ao(operationName, "UploadAttachment")) {
            
                this.Settings.SetValue("errormessageencoding", null);
                context.RunAndPush(new UploadAttachmentOperation(), this.Settings);
            } else if(Vo.ao(operationName, "CreateCustomField")) {
            
                context.RunAndPush(new CreateCustomFieldOperation(), this.Settings);
            } else if(Vo.ao(operationName, "SelectTimeTrackingProvider")) {
            
                context.RunAndPush(new SelectTimeTrackingProviderStep(), this.Settings);
            } else if(Vo.ao(operationName, "SetTimeTrackingSettings")) {
            
                context.RunAndPush(new SetTimeTrackingSettingsStep(), this.Settings);
            } else if(Vo.ao(operationName, "GetTimeTrackingSettings")) {
            
                context.RunAndPush(new GetTimeTrackingSettingsOperation(), this.Settings);
            }
        }
        
        public string GetResultName() {
        
            // Always returns the empty string.
            string text = "";
            return text;
        }
    }
    
    class InsertOperation : InsertOperationBase
    {
        /// <summary>
        /// For the Attachments table, the upload settings are written before the statement is
        /// built. Url and postdata are then taken from the builder.
        /// </summary>
        public override void Bk() {
        
            if(Vo.ao(this.TableName, "Attachments")) {
            
                // Attachment inserts switch Method to UPLOAD and take Name, FilePath and
                // ContentEncoded from the statement's own columns; the filename comes from q().
                this.Method = "UPLOAD";
                this.CopyAttachmentColumns(this.Query.GetStatement().GetColumns());
                this.Settings.SetValue("filename", this.q());
            }
        
            this.Builder.Build();
            this.Url = this.BaseUrl + this.Builder.GetPath();
            this.Settings.SetValue("postdata", this.I(((JqlQueryBuilder)this.Builder).ckl, this.TableName, false, false, this.Context));
            this.N = true;
        }
        
        /// <summary>
        /// Inserts the rows of an INSERT ... SELECT. Issues are sent in bulk batches, and every
        /// other table gets one request per source row.
        /// </summary>
        public override void BF(SubQueryRows rows) {
        
            if(Vo.ao(this.TableName, "Issues")) {
            
                // Cloud instances use API version 3 for the bulk endpoint, so a BaseUrl ending in
                // "rest/api/2/" becomes one ending in "rest/api/3/issue/bulk". Other instances
                // append "issue/bulk" to BaseUrl unchanged.
                if(Vo.ToBool(this.Settings.GetValue("IsCloudInstance"), false)) {
                
                    this.Url = Vo.Replace(this.BaseUrl, "rest/api/2", "rest/api/3") + "issue/bulk";
                } else {
                
                    this.Url = this.BaseUrl + "issue/bulk";
                }
            
                this.Settings.SetValue("requesttype", "post");
                this.Settings.SetValue("repeatelementxpath", "/json/issues");
                this.Settings.SetValue("url", this.Url);
                // K turns the rows into post bodies. Each body replaces "postdata" and is passed
                // to Context.Hd with the same Handler and Settings, one call per batch.
                FMq<string> batches = this.K(rows);
            
                foreach(var batch in batches) {
                
                    string postData = batch;
                    this.Settings.SetValue("postdata", postData);
                    this.Context.Hd(this.Handler, this.Settings, this);
                }
            
                // Handler is cleared after the last batch, and the return skips the per-row path
                // below.
                this.Handler = null;
                return;
            }
        
            // j and Y are used as parallel arrays: the select column at index i supplies the value
            // for the insert column at index i.
            InsertSelectColumns mapping = new InsertSelectColumns(rows, this.Query.GetInsert().GetSelect().GetColumns(), this.Query.GetInsert().GetColumns(), this.Query.GetInsert().GetTable(), this.Connection);
            string[] sourceColumns = mapping.j;
            EvdeFen.Sql.ColumnInfo[] targetColumns = mapping.Y;
            // requesttype is set once to "post". For Attachments it is overwritten with "UPLOAD"
            // inside the loop and keeps that value for the remaining rows.
            this.Settings.SetValue("requesttype", "post");
        
            while(rows.Au()) {
            
                // A new column list is built for each row, so values from one row never carry into
                // the next.
                EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
            
                for(int i = 0; i < sourceColumns.Length; i++) {
                
                    // A source column is copied only when rows.uY accepts it. Otherwise the target
                    // column is left out of this row's insert instead of being sent empty.
                    if(rows.uY(rows.uS(sourceColumns[i]))) {
                    
                        string columnName = targetColumns[i].GetColumnName();
                        // Every value is passed as a STRING SqlValue, whatever the target column's
                        // type.
                        string value = rows.um(rows.uS(sourceColumns[i]));
                        columns.Add(new EvdeFen.Sql.SqlGeneralColumn(columnName, new EvdeFen.Sql.SqlValueExpression(new EvdeFen.Sql.SqlValue(SqlValueType.STRING, value))));
                    }
                }
            
                // Each Attachments row is uploaded as a single row is.
                if(Vo.ao(this.TableName, "Attachments")) {
                
                    this.Settings.SetValue("requesttype", "UPLOAD");
                    this.CopyAttachmentColumns(columns);
                    this.Settings.SetValue("filename", this.q());
                }
            
                ((JqlQueryBuilder)this.Builder).Lk(columns);
                // Build runs after Lk has supplied this row's columns. url and postdata are read
                // from the builder only after Build, once per row.
                this.Builder.Build();
                this.Settings.SetValue("repeatelementxpath", this.RepeatPath);
                this.Settings.SetValue("url", this.BaseUrl + this.Builder.GetPath());
                this.Settings.SetValue("postdata", this.I(((JqlQueryBuilder)this.Builder).ckl, this.TableName, false, false, this.Context));
                this.Context.Hd(this.Handler, this.Settings, this);
            }
        
            // Handler is cleared once all rows have been sent.
            this.Handler = null;
        }
        
        public override void OnRow(ValueRow row) {
        
            this.Rows.Add(row);
        }
        
        /// <summary>
        /// Marks the row with Success = "true" before adding it to E.
        /// </summary>
        public override void Bx(ValueRow row) {
        
            row.SetValue("Success", "true");
            E.Add((object) row);
        }
        
        /// <summary>
        /// Copies only the Name, FilePath and ContentEncoded columns into Settings under their own
        /// names, as strings with "" as the fallback; other columns are ignored.
        /// </summary>
        private void CopyAttachmentColumns(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns) {
        
            foreach(EvdeFen.Sql.SqlColumn column in columns) {
            
                string columnName = column.GetColumnName();
            
                if(Vo.ao(columnName, "Name") || Vo.ao(columnName, "FilePath") || Vo.ao(columnName, "ContentEncoded")) {
                
                    this.Settings.SetValue(columnName, column.GetValueExpr().Evaluate().GetValueAsString(""));
                }
            }
        }
    }
    
    /// <summary>
    /// Gives custom-field rows the name of the Issues column that maps to them.
    /// </summary>
    class xAx : ReplyRowHandler
    {
        TableColumns issuesTable = new TableColumns();
        private bool isCustom;
    
        public override void SN(OperationContext context) {
        
            // Replaces the empty initial TableColumns with the Issues columns from the context;
            // FindColumnName searches this set.
            issuesTable = OperationHelpers.GetColumns(context, "Issues");
        }
        
        public override void SG(ValueRow row) {
        
            // isCustom is shared state: SH and ST read the value set by the latest SG call, with
            // false passed as the default when reading "Custom".
            this.isCustom = Vo.ToBool(row.GetValue("Custom"), false);
        }
        
        /// <summary>
        /// Returns true only for rows not flagged Custom.
        /// </summary>
        public override bool SH() {
        
            return !this.isCustom;
        }
        
        public override void ST(ValueRow row) {
        
            if(this.isCustom) {
            
                row.SetValue("EvdeFenName", this.FindColumnName(row));
            }
        }
        
        /// <summary>
        /// Returns the name of the first Issues column whose other:urlname equals the row's Id.
        /// When none matches it returns null, and EvdeFenName is then set to null.
        /// </summary>
        private string FindColumnName(ValueRow row) {
        
            EvdeFen.Sql.ColumnInfo[] columns = issuesTable.f();
            string id = row.GetValue("Id");
        
            foreach(EvdeFen.Sql.ColumnInfo column in columns) {
            
                if(Vo.ao(id, column.GetExtraInfo("other:urlname"))) {
                
                    string columnName = column.GetColumnName();
                    return columnName;
                }
            }
        
            return  null;
        }
    }
    
    /// <summary>
    /// Turns field-metadata rows into ListedColumn entries appended to the caller's columns list.
    /// Non-custom fields that are already covered are skipped, and every name is made unique
    /// through usedNames.
    /// </summary>
    class xAE : ReplyRowHandler
    {
        /// <summary>
        /// Supplied by the caller; IsKnownColumn reads it and ST appends to it.
        /// </summary>
        private FMq<ListedColumn> columns;
        private LookupMap<string, string> handledTypes = new LookupMap<string, string>();
        private LookupMap<string, string> handledSystems = new LookupMap<string, string>();
        private bool useSimpleNames = false;
        private bool skip;
        private FMq<string> usedNames = new FMq<string>();
        private bool isCloud;
    
        public xAE(FMq<ListedColumn> columns)
            : base(true, true) {
        
            this.columns = columns;
        }
        
        /// <summary>
        /// Existing columns go through MakeColumnName before UseSimpleNames is read. useSimpleNames
        /// is still false at that point, so they only pass through Vo.UniqueName, and they share
        /// usedNames with the new columns added later.
        /// </summary>
        public override void SN(OperationContext context) {
        
            this.RenameExistingColumns();
            useSimpleNames = Vo.ToBool(context.GetSetting("UseSimpleNames"), false);
            isCloud = Vo.ToBool(context.GetSetting("IsCloudInstance"), false);
            this.AddHandledTypes();
            this.AddHandledSystems();
        }
        
        /// <summary>
        /// Decides per row whether ST runs. Custom fields are never skipped. A non-custom field is
        /// skipped when its schema_system or schema_type is in the handled maps, or when its id or
        /// name matches an existing column.
        /// </summary>
        public override void SG(ValueRow row) {
        
            string id = row.GetValue("id");
            string name = row.GetValue("name");
            string dataType = Vo.ValueOrDefault(row.GetValue("schema_type"), "string");
            string systemType = row.GetValue("schema_system");
            bool isCustom = Vo.ToBool(row.GetValue("custom"), false);
            bool systemHandled = !Vo.IsNullOrEmpty(systemType) && !Vo.IsNullOrEmpty(this.handledSystems.Get(systemType.ToLower()));
            bool typeHandled = !Vo.IsNullOrEmpty(this.handledTypes.Get(dataType.ToLower()));
            bool known = this.IsKnownColumn(id) || this.IsKnownColumn(name);
            // The ternary amounts to systemHandled || typeHandled || known. For example, a
            // non-custom row with schema_type "Priority" lowercases to "priority", is found in
            // handledTypes and is skipped.
            this.skip = !isCustom && (systemHandled || typeHandled ? true : known);
        }
        
        public override bool So() {
        
            return !this.skip;
        }
        
        public override void ST(ValueRow row) {
        
            // separator starts as "/" and becomes "_" for multi-value kinds below, which changes
            // every xpath built from it afterwards.
            string separator = "/";
            string id = row.GetValue("id");
            string name = row.GetValue("name");
            string dataType = Vo.ValueOrDefault(row.GetValue("schema_type"), "string");
            string customId = row.GetValue("schema_customId");
            string operators = "";
            string customType = "";
            string insertXPath = "";
            string aggregate = "";
        
            // Only ids that start with customfield_ get the type-specific handling. This branch
            // needs schema_custom to be present, since Contains on a null value throws
            // NullReferenceException.
            if(id.StartsWith("customfield_")) {
            
                string schemaCustom = row.GetValue("schema_custom");
                // A schema_custom of "plugin:datepicker" gives customType "datepicker", which then
                // sets dataType to "date".
                customType = this.GetLastSegment(schemaCustom);
                TableOperation.Kz fieldKind = TableOperation.a(customType);
                bool isTempo = schemaCustom.Contains("tempo");
                bool isEpic = customType.Contains("epic");
            
                if(Vo.ao(customType, "datetime")) {
                
                    dataType = "datetime";
                } else if(Vo.ao(customType, "datepicker")) {
                
                    dataType = "date";
                }
            
                // Multi-value kinds write through a slash path but read through an underscore
                // path. For customfield_10020, insertXPath is "fields/customfield_10020" while
                // fieldPath becomes "fields_customfield_10020".
                if(fieldKind == TableOperation.Kz.CASCADING_SELECT || fieldKind == TableOperation.Kz.FIXVERSIONS || fieldKind == TableOperation.Kz.VERSIONS || fieldKind == TableOperation.Kz.RADIO_BUTTONS || fieldKind == TableOperation.Kz.MULTICHECKBOXES || fieldKind == TableOperation.Kz.MULTISELECT || fieldKind == TableOperation.Kz.MULTIUSERPICKER) {
                
                    insertXPath = "fields" + separator + id;
                    separator = "_";
                }
            
                // Kinds that need more than one column, or a column with its own xpath, fill
                // extraColumns. When it stays empty, control falls through to the single generic
                // column at the end.
                FMq<ListedColumn> extraColumns = new FMq<ListedColumn>();
                string fieldPath = "fields" + separator + id;
            
                if(fieldKind == TableOperation.Kz.PROJECT) {
                
                    // A project field yields two columns, so "Team Project" gives "Team
                    // ProjectKey" and "Team ProjectName", reading /key and /name; only the name
                    // column gets cgs.
                    ListedColumn keyColumn = new ListedColumn(name + "Key");
                    keyColumn.t("other:relativexpath", fieldPath + "/key");
                    extraColumns.Add(keyColumn);
                    ListedColumn nameColumn = new ListedColumn(name + "Name");
                    nameColumn.cgs = true;
                    nameColumn.t("other:relativexpath", fieldPath + "/name");
                    extraColumns.Add(nameColumn);
                } else if(fieldKind == TableOperation.Kz.RESOLUTION) {
                
                    ListedColumn nameColumn = new ListedColumn(name + "_Name");
                    nameColumn.t("other:relativexpath", fieldPath + "/name");
                    extraColumns.Add(nameColumn);
                    ListedColumn displayNameColumn = new ListedColumn(name + "_DisplayName");
                    displayNameColumn.cgs = true;
                    displayNameColumn.t("other:relativexpath", fieldPath + "/displayName");
                    extraColumns.Add(displayNameColumn);
                } else if(fieldKind == TableOperation.Kz.MULTISELECT) {
                
                    // Multi-select fields read through the underscore path, such as
                    // "fields_customfield_10020_name" and "fields_customfield_10020_displayname".
                    ListedColumn nameColumn = new ListedColumn(name + "_Names");
                    nameColumn.t("other:relativexpath", fieldPath + "_name");
                    extraColumns.Add(nameColumn);
                    ListedColumn displayNameColumn = new ListedColumn(name + "_DisplayNames");
                    displayNameColumn.cgs = true;
                    displayNameColumn.t("other:relativexpath", fieldPath + "_displayname");
                    extraColumns.Add(displayNameColumn);
                } else if(fieldKind == TableOperation.Kz.PRIORITY) {
                
                    ListedColumn priorityColumn = new ListedColumn(name);
                    priorityColumn.t("other:relativexpath", fieldPath + "/name");
                    extraColumns.Add(priorityColumn);
                } else if(isTempo) {
                
                    ListedColumn tempoColumn = new ListedColumn(name);
                
                    // "Iteration Field" becomes "Iteration" both in name, which the Id column
                    // below uses, and in the column's u.
                    if(Vo.ao(name, "Iteration Field")) {
                    
                        name = "Iteration";
                        tempoColumn.u = "Iteration";
                    }
                
                    // On cloud, a tempo field whose type does not contain "iteration" becomes a
                    // Name column reading /value plus an Id column that also carries the insert
                    // xpath. Iteration types add nothing here and fall through to the generic
                    // column.
                    if(this.isCloud) {
                    
                        if(!customType.Contains("iteration")) {
                        
                            tempoColumn.u += "Name";
                            tempoColumn.cgs = true;
                            tempoColumn.t("other:relativexpath", fieldPath + "/value");
                            extraColumns.Add(tempoColumn);
                            ListedColumn idColumn = new ListedColumn(name + "Id");
                            idColumn.t("other:relativexpath", fieldPath + "/id");
                            idColumn.t("other:insertXPath", "fields/" + id);
                            extraColumns.Add(idColumn);
                        }
                    } else {
                    
                        // Off cloud, account fields become AccountName and AccountId; the name is
                        // read from /value when dataType is "option2" and from /name otherwise. A
                        // field named "Team" becomes TeamId reading the whole field, and other
                        // tempo fields fall through.
                        if(customType.Contains("account")) {
                        
                            tempoColumn.u = "AccountName";
                            tempoColumn.cgs = true;
                            tempoColumn.t("other:relativexpath", fieldPath + (Vo.ao(dataType, "option2") ? "/value" : "/name"));
                            extraColumns.Add(tempoColumn);
                            ListedColumn idColumn = new ListedColumn("AccountId");
                            idColumn.t("other:relativexpath", fieldPath + "/id");
                            idColumn.t("other:insertXPath", "fields/" + id);
                            extraColumns.Add(idColumn);
                        } else if(Vo.ao(name, "Team")) {
                        
                            tempoColumn.u = "TeamId";
                            tempoColumn.t("other:relativexpath", fieldPath);
                            extraColumns.Add(tempoColumn);
                        }
                    }
                } else if(isEpic) {
                
                    ListedColumn epicColumn = new ListedColumn(name);
                
                    // Epic Status reads /value; every other epic field reads the field path as it
                    // is.
                    if(Vo.ao(name, "Epic Status")) {
                    
                        epicColumn.t("other:relativexpath", fieldPath + "/value");
                    } else {
                    
                        epicColumn.t("other:relativexpath", "fields" + separator + id);
                    }
                
                    extraColumns.Add(epicColumn);
                } else if((fieldKind == TableOperation.Kz.INT || fieldKind == TableOperation.Kz.FLOAT) && !this.IsSimpleType(dataType)) {
                
                    // Numeric kinds whose schema type is not a simple type get an aggregate path
                    // such as "/fields/customfield_10030". No extra columns are added, so these
                    // fields end up as the generic column.
                    aggregate = "/" + fieldPath;
                }
            
                operators = this.GetSupportedOperators(customType);
            
                // Every extra column shares the mapped type, cf clause, urlname and operators, and
                // gets its own unique name. The return keeps the generic column from also being
                // added.
                if(extraColumns.wT() > 0) {
                
                    string mappedType = this.MapDataType(dataType);
                    string cfClause = "cf[" + customId + "]";
                
                    foreach(ListedColumn column in extraColumns) {
                    
                        column.A = mappedType;
                        column.u = this.MakeColumnName(column.u);
                    
                        // Columns with any supported operator get p set, and datetime columns are
                        // also marked other:forceExecModel.
                        if(!Vo.IsNullOrEmpty(operators)) {
                        
                            column.p = true;
                        
                            if(Vo.ao(column.A, "datetime")) {
                            
                                column.t("other:forceExecModel", "true");
                            }
                        }
                    
                        column.t("other:customFieldType", customType);
                        column.t("other:cfclause", cfClause);
                        column.t("other:urlname", id);
                    
                        if(!Vo.IsNullOrEmpty(insertXPath)) {
                        
                            column.t("other:insertXPath", insertXPath);
                        }
                    
                        column.t("other:supportedoperators", operators);
                        columns.Add(column);
                    }
                
                    return;
                }
            }
        
            // Generic path for system fields and for custom fields without extra columns. For
            // non-custom ids, operators and customType stay "", so p is not set, yet the empty
            // metadata values are still stored.
            ListedColumn fieldColumn = new ListedColumn(this.MakeColumnName(name));
            fieldColumn.A = this.MapDataType(dataType);
        
            if(!Vo.IsNullOrEmpty(operators)) {
            
                fieldColumn.p = true;
            
                if(Vo.ao(fieldColumn.A, "datetime")) {
                
                    fieldColumn.t("other:forceExecModel", "true");
                }
            }
        
            fieldColumn.t("other:supportedoperators", operators);
            fieldColumn.t("other:urlname", id);
            fieldColumn.t("other:relativexpath", "fields" + separator + id);
            fieldColumn.t("other:insertXPath", insertXPath);
            fieldColumn.t("other:aggregate", aggregate);
            fieldColumn.t("other:customFieldType", customType);
        
            // The cf clause is added only when schema_customId is present, so "10020" gives
            // "cf[10020]".
            if(!Vo.IsNullOrEmpty(customId)) {
            
                fieldColumn.t("other:cfclause", "cf[" + customId + "]");
            }
        
            columns.Add(fieldColumn);
        }
        
        /// <summary>
        /// Returns the text after the last ':' separator, so "a:b:c" gives "c".
        /// </summary>
        private string GetLastSegment(string value) {
        
            string[] parts = Vo.Split(value, true, ':');
            string last = parts[parts.Length - 1];
            return last;
        }
        
        /// <summary>
        /// True only for the nine listed schema types; anything else, such as "array" or "option",
        /// counts as not simple.
        /// </summary>
        private bool IsSimpleType(string dataType) {
        
            string[] simpleTypes = { "integer", "int", "decimal", "double", "float", "number", "date", "datetime", "string" };
        
            foreach(string simpleType in simpleTypes) {
            
                if(Vo.ao(dataType, simpleType)) {
                
                    return true;
                }
            }
        
            return false;
        }
        
        /// <summary>
        /// Collapses schema types to integer, decimal, date, datetime or string; "number" maps to
        /// "decimal", and "array" falls back to "string".
        /// </summary>
        private string MapDataType(string dataType) {
        
            if(Vo.ao(dataType, "integer") || Vo.ao(dataType, "int")) {
            
                return "integer";
            }
        
            if(Vo.ao(dataType, "decimal") || Vo.ao(dataType, "double") || Vo.ao(dataType, "float") || Vo.ao(dataType, "number")) {
            
                return "decimal";
            }
        
            if(Vo.ao(dataType, "date")) {
            
                return "date";
            }
        
            if(Vo.ao(dataType, "datetime")) {
            
                return "datetime";
            }
        
            return "string";
        }
        
        /// <summary>
        /// The first matching rule wins. "datepicker" gets the full comparison list from the first
        /// check even though it also contains "picker", while "float" gets only the equality and IN
        /// operators. An unmatched type returns "", which leaves the column without p.
        /// </summary>
        private string GetSupportedOperators(string customType) {
        
            if(Vo.ao(customType, "datetime") || Vo.ao(customType, "datepicker") || Vo.ao(customType, "number")) {
            
                return "=,!=,>,>=,<,<=,IS,IS NOT,IN,NOT IN";
            }
        
            if(customType.Contains("picker") || customType.Contains("select") || Vo.ao(customType, "radiobuttons") || Vo.ao(customType, "multicheckboxes") || Vo.ao(customType, "labels") || Vo.ao(customType, "float")) {
            
                return "=,!=,IS,IS NOT,IN,NOT IN";
            }
        
            if(Vo.ao(customType, "textfield") || Vo.ao(customType, "textarea")) {
            
                return "LIKE,NOT LIKE,IS,IS NOT";
            }
        
            if(Vo.ao(customType, "project")) {
            
                return "=,!=,IS,IS NOT,IN,NOT IN";
            }
        
            if(Vo.ao(customType, "gh-sprint")) {
            
                return "IS,IS NOT";
            }
        
            if(customType.Contains("epic")) {
            
                return "=,!=,IS,IS NOT,IN,NOT IN";
            }
        
            return "";
        }
        
        /// <summary>
        /// Non-custom fields whose type is in this map are skipped in SG. The "1" is only a
        /// non-empty marker, since SG tests the looked-up value with IsNullOrEmpty.
        /// </summary>
        private void AddHandledTypes() {
        
            this.handledTypes.Put("issuetype", "1");
            this.handledTypes.Put("project", "1");
            this.handledTypes.Put("resolution", "1");
            this.handledTypes.Put("watches", "1");
            this.handledTypes.Put("priority", "1");
            this.handledTypes.Put("assignee", "1");
            this.handledTypes.Put("status", "1");
            this.handledTypes.Put("timetracking", "1");
            this.handledTypes.Put("attachment", "1");
            this.handledTypes.Put("progress", "1");
            this.handledTypes.Put("votes", "1");
            this.handledTypes.Put("comments-page", "1");
            this.handledTypes.Put("user", "1");
            this.handledTypes.Put("securitylevel", "1");
        }
        
        private void AddHandledSystems() {
        
            this.handledSystems.Put("worklog", "1");
        }
        
        /// <summary>
        /// True when key equals the other:urlname or jiracolumnid of any column that does not have
        /// Q set; columns with Q set never count as known.
        /// </summary>
        private bool IsKnownColumn(string key) {
        
            foreach(ListedColumn column in columns) {
            
                StringMap info = column.MF();
                string urlName = (string)info.Get("other:urlname");
                string columnId = (string)info.Get("jiracolumnid");
            
                if((Vo.ao(key, urlName) || Vo.ao(key, columnId)) && !column.Q) {
                
                    return true;
                }
            }
        
            return false;
        }
        
        /// <summary>
        /// Applies Vo.SimpleName only when useSimpleNames is on, then Vo.UniqueName against
        /// usedNames, the one list that every name made here shares.
        /// </summary>
        private string MakeColumnName(string name) {
        
            if(this.useSimpleNames) {
            
                name = Vo.SimpleName(name);
            }
        
            string uniqueName = Vo.UniqueName(this.usedNames, name, true);
            return uniqueName;
        }
        
        /// <summary>
        /// Each column's j() result goes through MakeColumnName and is stored back through a.
        /// </summary>
        private void RenameExistingColumns() {
        
            foreach(ListedColumn column in columns) {
            
                string current = column.j();
                column.a(this.MakeColumnName(current));
            }
        }
    }
}
