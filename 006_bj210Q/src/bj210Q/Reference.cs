/*
 * Builds and runs REST requests against a remote issue-tracking API for one table at a time.
 * JiraOperation.SetUp fixes credentials, the base URL and the API path, and Be then copies
 * per-table extra info into Settings without overwriting values already set. Insert and update
 * bodies come from I, which writes each column value into a JsonPathDocument at a path chosen by
 * its custom field kind, and BuildBulkUpdates groups these into batches of 50. Read paths come
 * from GetRepeatXPath and RegisterXPaths, which must run after Be has filled the XPath settings.
 * JiraDeleteOperation and JiraActionOperation reuse this setup and add their own run order through
 * RunStep.
 */
namespace bj210Q {
    
    internal partial class JiraOperation : RestOperation {
        
        public bool T;
        
        /// <summary>
        /// Filled by Be from OperationHelpers.GetTable; its extra info supplies the fallback
        /// RepeatElement, SubRepeatElement, IsSearch, CloudXPath and XPath settings.
        /// </summary>
        protected internal EvdeFen.Sql.TableInfo tableInfo;
        
        /// <summary>
        /// True only when AuthScheme matches OAUTH or AUTO and OAuthVersion matches 2.0, as
        /// computed in SetUp.
        /// </summary>
        protected internal bool useOAuth2;
        
        public JiraOperation() {
        }
        
        /// <summary>
        /// The order of steps matters here: the error paths go into the static RestOperation fields
        /// before base.SetUp, and the timezone lookup runs before the API path is appended to
        /// BaseUrl.
        /// </summary>
        public override void SetUp(OperationContext context) {
            // Static fields, so these error paths apply to every operation that reads them through
            // RestOperation, not only to this instance.
            RestOperation.B = new string[] {
                "/json/message",
                "/json/errorMessages/*",
                "/json/errors/*",
                "/json/errors/elementErrors/*/errors/*"
            };
            RestOperation.cgg = new string[] { "/json/errors" };
            base.SetUp(context);
            // api_key is written only when both user and password are non-empty; it holds
            // Vo.ToBase64 of "user:password", so a user "a" with password "b" is encoded from
            // "a:b".
            if (!Vo.IsNullOrEmpty(Settings.GetValue("user")) && !Vo.IsNullOrEmpty(Settings.GetValue("password"))) {
                Settings.SetValue("api_key", Vo.ToBase64(Settings.GetValue("user") + ":" + Settings.GetValue("password")));
            }
            useOAuth2 = (Vo.ao(Settings.GetValue("AuthScheme"), "OAUTH") || Vo.ao(Settings.GetValue("AuthScheme"), "AUTO")) && Vo.ao(Settings.GetValue("OAuthVersion"), "2.0");
            string operationName = context.GetSetting("operationName");
            bool isOAuthOperation = Vo.ao(operationName, "GetOAuthAccessToken") || Vo.ao(operationName, "GetOAuthAuthorizationURL") || Vo.ao(operationName, "RefreshOAuthAccessToken");
            // With OAuth 2.0 set, every operation except the three OAuth token operations targets
            // the cloud gateway URL built from the cloud id for the current token; the token
            // operations, and every operation without OAuth 2.0, use the url setting as given.
            BaseUrl = useOAuth2 && !isOAuthOperation ? "https://api.atlassian.com/ex/jira/" + GetOAuth2AccessTokenStep.GetCloudId(context, Settings, Settings.GetValue("token")) : Settings.GetValue("url");
            // The timezone is pushed into the query builder only for non-stored-procedure queries
            // with a builder, so action operations, whose CreateHandlers override assigns nothing,
            // skip this step when nothing else sets Builder.
            if (Query != null && !Query.IsStoredProcedure() && base.Builder != null) {
                ((JqlQueryBuilder)base.Builder).LA(GetTimezone(Context, Settings, BaseUrl));
            }
            // Appended only after GetTimezone has run, because GetTimezone adds
            // "/rest/api/2/myself" to the URL it receives; appending the API path first would put
            // two API paths in that request.
            BaseUrl += GetApiPath(TableName);
            Settings.SetValue("TableName", TableName);
            // TableName and the final BaseApiUrl are published into Settings so later steps can
            // read them from there.
            Settings.SetValue("BaseApiUrl", BaseUrl);
            T = Vo.ToBool(Settings.GetValue("IsCloudInstance"), false);
        }
        
        /// <summary>
        /// Installs the request handler, table setup and JQL query builder that the other steps
        /// cast to and use.
        /// </summary>
        public override void CreateHandlers() {
            Handler = new JiraRequestStep();
            this.TableSetup = new kZL();
            base.Builder = new JqlQueryBuilder();
        }
        
        /// <summary>
        /// Each table setting is copied from the table's extra info only when it is empty in
        /// Settings, so a value given by the caller always wins over the table default.
        /// </summary>
        public override void Be() {
            base.Be();
            tableInfo = OperationHelpers.GetTable(Context, TableName, true);
            if (Vo.IsNullOrEmpty(Settings.GetValue("RepeatElement")) && !Vo.IsNullOrEmpty(tableInfo.GetExtraInfo("RepeatElement"))) {
                Settings.SetValue("RepeatElement", tableInfo.GetExtraInfo("RepeatElement"));
            }
            if (Vo.IsNullOrEmpty(Settings.GetValue("SubRepeatElement")) && !Vo.IsNullOrEmpty(tableInfo.GetExtraInfo("SubRepeatElement"))) {
                Settings.SetValue("SubRepeatElement", tableInfo.GetExtraInfo("SubRepeatElement"));
            }
            if (Vo.IsNullOrEmpty(Settings.GetValue("IsSearch")) && !Vo.IsNullOrEmpty(tableInfo.GetExtraInfo("IsSearch"))) {
                Settings.SetValue("IsSearch", tableInfo.GetExtraInfo("IsSearch"));
            }
            if (Vo.IsNullOrEmpty(Settings.GetValue("CloudXPath")) && !Vo.IsNullOrEmpty(tableInfo.GetExtraInfo("CloudXPath"))) {
                Settings.SetValue("CloudXPath", tableInfo.GetExtraInfo("CloudXPath"));
            }
            if (Vo.IsNullOrEmpty(Settings.GetValue("XPath")) && !Vo.IsNullOrEmpty(tableInfo.GetExtraInfo("XPath"))) {
                Settings.SetValue("XPath", tableInfo.GetExtraInfo("XPath"));
            }
            if (base.Builder != null) {
                // BaseUrl is rebuilt from the url setting plus the API path, replacing the value
                // SetUp computed, and only when a builder exists.
                BaseUrl = Settings.GetValue("url") + GetApiPath(TableName);
                T = Vo.ToBool(Settings.GetValue("IsCloudInstance"), false);
                ((JqlQueryBuilder)base.Builder).ckm = T;
                ((JqlQueryBuilder)base.Builder).LQ(Vo.ToBool(Settings.GetValue("notifyUsers"), true));
                ((JqlQueryBuilder)base.Builder).Ls(Vo.ToBool(Settings.GetValue("UseDefaultOrderBy"), true));
            }
        }
        
        /// <summary>
        /// Registers a custom row handler type for three tables; every other table keeps only what
        /// base.BQ sets up, and nothing is registered when Handler is null.
        /// </summary>
        protected internal override void BQ() {
            base.BQ();
            if (Handler != null) {
                if (Vo.ao(TableName, "ProjectRoles")) {
                    Handler.E(typeof(ProjectRolesHandler), RowHandlerKinds.sY.Custom);
                } else if (Vo.ao(TableName, "Issues")) {
                    Handler.E(typeof(kZZ), RowHandlerKinds.sY.Custom);
                } else if (Vo.ao(TableName, "IssueCustomFields")) {
                    Handler.E(typeof(xAx), RowHandlerKinds.sY.Custom);
                }
            }
        }
        
        /// <summary>
        /// Returns the JSON text of one request body built from the given fields. Each field's
        /// target path is /JSON/ plus its insertXPath, else its relativexpath, else its column name
        /// with the first letter lowered. The custom field kind from a() then picks the shape: most
        /// kinds write and continue to the next field, while the rest fall through to the generic
        /// write at the end. A read-only column throws before anything else is written for it.
        /// </summary>
        public string I(FMq<JqlQueryBuilder.sj> fields, string tableName, bool skipSubTask, bool useDocumentFormat, OperationContext context) {
            JsonPathDocument json = new JsonPathDocument();
            for (int index = 0; index < fields.wT(); index++) {
                JqlQueryBuilder.sj field = fields.QG(index);
                if (Vo.ToBool(field.s.GetExtraInfo("other:readonly"), false)) {
                    throw ErrorFactory.Create("", "Column {0} is readonly.", new object[] { field.s.GetColumnName() });
                }
                string relativePath = Vo.IsNullOrEmpty(field.s.GetExtraInfo("other:insertXPath")) ? field.s.GetExtraInfo("other:relativexpath") : field.s.GetExtraInfo("other:insertXPath");
                if (Vo.IsNullOrEmpty(relativePath)) {
                    relativePath = Vo.LowerFirst(field.s.GetColumnName());
                }
                string target = "/JSON/" + relativePath;
                // Document-format bodies are written only when the caller asks for them, T is true
                // and the operation's own TableName is Issues; this branch does not skip the
                // generic write further down.
                if (useDocumentFormat && T && Vo.ao(TableName, "Issues")) {
                    if (Vo.ao(field.s.GetColumnName(), "Description") || Vo.ao(field.s.GetColumnName(), "Environment")) {
                        AddDocumentField(json, field.s.GetColumnName().ToLower(), field.G);
                    } else if (Vo.ao(field.s.GetExtraInfo("other:customFieldType"), "textarea")) {
                        AddDocumentField(json, field.s.GetExtraInfo("other:urlname"), field.G);
                    }
                }
                int dataType = field.s.GetDataType();
                string customFieldType = field.s.GetExtraInfo("other:customFieldType");
                Kz fieldType = a(customFieldType);
                if (fieldType != Kz.None) {
                    // An empty value writes an explicit null at the field path; a non-empty one
                    // lands at path[0]/name, so only one name is written even for a multi picker.
                    if (fieldType == Kz.MultiGroupPicker || fieldType == Kz.MultiUserPicker) {
                        if (Vo.IsNullOrEmpty(field.G)) {
                            json.v(target, null, JsonTypeCodes<kW>.String);
                            continue;
                        }
                        target += "[0]/name";
                    } else if (fieldType == Kz.Sprint) {
                        // Sprint fields keep the generic write but with the data type forced to
                        // 11, which changes the type code chosen at the end.
                        dataType = 11;
                    } else if (fieldType == Kz.MultiSelect || fieldType == Kz.MultiCheckboxes) {
                        if (!Vo.IsNullOrEmpty(field.G)) {
                            string[] values = Vo.Split(field.G, true, ",");
                            for (int i = 0; i < values.Length; i++) {
                                json.v(target + "[" + i + "]/value", values[i], OperationHelpers.JsonTypeOf(dataType, JsonTypeCodes<kW>.String));
                            }
                        } else {
                            json.v(target, null, JsonTypeCodes<kW>.String);
                        }
                        continue;
                    } else if (fieldType == Kz.CascadingSelect) {
                        if (!Vo.IsNullOrEmpty(field.G)) {
                            // Parent and child are split on "->": "A->B" writes value A and
                            // child/value B, "A" writes only the parent, and "->B" throws because
                            // the parent part is empty.
                            string[] options = Vo.Split(field.G, false, "->");
                            if (options.Length > 0 && Vo.IsNullOrEmpty(options[0])) {
                                throw ErrorFactory.Create("", "No parent option selected for column '{0}'", new object[] { field.s.GetColumnName() });
                            }
                            json.v(target + "/value", options[0], OperationHelpers.JsonTypeOf(dataType, JsonTypeCodes<kW>.String));
                            if (options.Length > 1 && !Vo.IsNullOrEmpty(options[1])) {
                                json.v(target + "/child/value", options[1], OperationHelpers.JsonTypeOf(dataType, JsonTypeCodes<kW>.String));
                            }
                        } else {
                            json.v(target, null, JsonTypeCodes<kW>.String);
                        }
                        continue;
                    } else if (fieldType == Kz.Labels) {
                        // Labels become a plain string array, one entry per comma-separated value;
                        // an empty value writes an array holding one empty string rather than
                        // null.
                        if (!Vo.IsNullOrEmpty(field.G)) {
                            string[] labels = Vo.Split(field.G, true, ",");
                            for (int i = 0; i < labels.Length; i++) {
                                json.v(target + "[" + i + "]", labels[i], OperationHelpers.JsonTypeOf(dataType, JsonTypeCodes<kW>.String));
                            }
                        } else {
                            json.v(target + "[0]", "", JsonTypeCodes<kW>.String);
                        }
                        continue;
                    } else if (fieldType == Kz.RadioButtons || fieldType == Kz.Select) {
                        if (Vo.IsNullOrEmpty(field.G)) {
                            json.v(target, null, JsonTypeCodes<kW>.String);
                            continue;
                        }
                        target += "/value";
                    }
                } else {
                    // A column carrying insertField, on the issues table, is written as the first
                    // element under /JSON/update/<insertField> with the type code looked up by the
                    // name "aggregate", replacing its usual target.
                    if (!Vo.IsNullOrEmpty(field.s.GetExtraInfo("other:insertField")) && Vo.ao("issues", tableName)) {
                        string insertField = field.s.GetExtraInfo("other:insertField");
                        target = "/JSON/update/" + insertField + "[0]";
                        json.v(target, field.G, OperationHelpers.JsonTypeOfName("aggregate", JsonTypeCodes<kW>.String));
                        continue;
                    }
                    // A plain Labels column on Issues is written as an array of its
                    // comma-separated parts, and the check for a null split result means nothing
                    // is written when there are no parts.
                    if (Vo.ao("Issues", tableName) && Vo.ao(field.s.GetColumnName(), "Labels")) {
                        string[] labels = Vo.Split(field.G, true, ",");
                        if (labels != null) {
                            for (int i = 0; i < labels.Length; i++) {
                                json.v(target + "[" + i + "]", labels[i], OperationHelpers.JsonTypeOf(dataType, JsonTypeCodes<kW>.String));
                            }
                        }
                        continue;
                    }
                    // SubTask writes the string "subtask" only when the value parses as true and
                    // skipSubTask is false; a false or unparsable value writes nothing for this
                    // column.
                    if (Vo.ao("IssueTypes", tableName) && Vo.ao(field.s.GetColumnName(), "SubTask")) {
                        if (!skipSubTask && Vo.ToBool(field.G, false)) {
                            field.G = "subtask";
                            json.v(target, field.G, JsonTypeCodes<kW>.String);
                        }
                        continue;
                    }
                }
                int valueType = OperationHelpers.JsonTypeOf(dataType, JsonTypeCodes<kW>.String);
                // Aggregate columns use type code a, so the value is written as given. For custom
                // fields the value is first parsed with JsonParser, and if that throws Eq the
                // normal type for the column's data type is used instead.
                if (!Vo.IsNullOrEmpty(field.s.GetExtraInfo("other:aggregate"))) {
                    valueType = JsonTypeCodes<kW>.a;
                    if (!Vo.IsNullOrEmpty(customFieldType)) {
                        JsonParser parser = new JsonParser(context);
                        try {
                            parser.q(field.G);
                        } catch (Eq) {
                            valueType = OperationHelpers.JsonTypeOf(dataType, JsonTypeCodes<kW>.String);
                        }
                    }
                }
                json.v(target, field.G, valueType);
            }
            return json.ToString();
        }
        
        /// <summary>
        /// Takes the timezone from kDq.f on the context, else from the Timezone setting. When both
        /// are empty it requests "/rest/api/2/myself" with a copy of the settings and reads
        /// Timezone from the single returned row. Any other row count gives America/New_York. The
        /// result is then stored through kDq.P under the same key that kDq.f reads.
        /// </summary>
        private static string GetTimezone(OperationContext context, ValueRow settings, string baseUrl) {
            string timezone = Vo.ValueOrDefault((string)kDq.f(context, "Timezone"), settings.GetValue("Timezone"));
            if (Vo.IsNullOrEmpty(timezone)) {
                ValueRow requestSettings = context.GetSettings();
                Vo.CopyValues(settings, requestSettings, false);
                RestRequest request = new RestRequest();
                request.Iq(baseUrl + "/rest/api/2/myself");
                request.b("get");
                request.t("/json");
                // The prepared request is put on the context under OpSettings before
                // RunAndCollect, so the JiraRequestStep run next can pick up the URL, method and
                // repeat path set just above.
                context.SetObject("OpSettings", request);
                ValueRow[] rows = context.RunAndCollect(new JiraRequestStep(), requestSettings);
                if (rows.Length == 1) {
                    timezone = rows[0].GetValue("Timezone");
                }
                else {
                    timezone = "America/New_York";
                }
                kDq.P(context, "Timezone", timezone);
            }
            return timezone;
        }
        
        /// <summary>
        /// Returns "/rest/agile/1.0/" for the seven board, sprint and epic tables listed and
        /// "/rest/api/2/" for every other name, e.g. Sprints gives the agile path and Issues the
        /// standard one.
        /// </summary>
        private string GetApiPath(string tableName) {
            bool isAgileTable = Vo.ao(tableName, "Boards") || Vo.ao(tableName, "Sprints") || Vo.ao(tableName, "SprintIssues") || Vo.ao(tableName, "BoardIssues") || Vo.ao(tableName, "BoardSprints") || Vo.ao(tableName, "BoardConfiguration") || Vo.ao(tableName, "Epics");
            string path = "/rest/";
            if (isAgileTable) {
                path += "agile/1.0/";
            }
            else {
                path += "api/2/";
            }
            return path;
        }
        
        protected internal FMq<string> BuildBulkUpdates(SubQueryRows rows) {
            FMq<string> batches = new FMq<string>();
            JsonPathDocument batch = new JsonPathDocument();
            // Pairs each source name from the INSERT's SELECT with the target column at the same
            // index, which the loop below relies on when it reads sourceNames[i] and
            // targetColumns[i].
            InsertSelectColumns mapping = new InsertSelectColumns(rows, Query.GetInsert().GetSelect().GetColumns(), Query.GetInsert().GetColumns(), Query.GetInsert().GetTable(), (EvdeFen.Sql.IDataConnection)Connection);
            string[] sourceNames = mapping.j;
            EvdeFen.Sql.ColumnInfo[] targetColumns = mapping.Y;
            int count = 0;
            while (rows.Au()) {
                FMq<JqlQueryBuilder.sj> fields = new FMq<JqlQueryBuilder.sj>();
                for (int i = 0; i < sourceNames.Length; i++) {
                    // A source column is added only when the row has it and its value is non-null,
                    // so absent or null columns are left out of the body instead of being sent as
                    // null.
                    if (rows.uY(rows.uS(sourceNames[i])) && rows.um(rows.uS(sourceNames[i])) != null) {
                        JqlQueryBuilder.sj field = new JqlQueryBuilder.sj();
                        field.G = rows.um(rows.uS(sourceNames[i]));
                        field.s = targetColumns[i];
                        fields.Add(field);
                    }
                }
                string issueJson = I(fields, TableName, false, true, Context);
                // Each issue body is embedded as already-built JSON using type code agu, at the
                // slot given by count, which restarts from zero in each new batch.
                batch.v("/JSON/issueUpdates[" + count + "]", issueJson, JsonTypeCodes<kW>.agu);
                count++;
                if (count == 50) {
                    count = 0;
                    batches.Add(batch.ToString());
                    batch = new JsonPathDocument();
                }
            }
            // Flushes the last partial batch; when the row count is an exact multiple of 50 the
            // loop has already flushed everything and this adds nothing.
            if (count != 0) {
                batches.Add(batch.ToString());
            }
            return batches;
        }
        
        /// <summary>
        /// Writes a one-paragraph document with a single text node holding the raw text under
        /// /JSON/fields/&lt;fieldName&gt;, with type doc and version 1.
        /// </summary>
        private void AddDocumentField(JsonPathDocument json, string fieldName, string text) {
            json.v("/JSON/fields/" + fieldName + "/type", "doc", JsonTypeCodes<kW>.String);
            json.v("/JSON/fields/" + fieldName + "/version", "1", JsonTypeCodes<kW>.Number);
            json.v("/JSON/fields/" + fieldName + "/content[0]/type", "paragraph", JsonTypeCodes<kW>.String);
            json.v("/JSON/fields/" + fieldName + "/content[0]/content[0]/type", "text", JsonTypeCodes<kW>.String);
            json.v("/JSON/fields/" + fieldName + "/content[0]/content[0]/text", text, JsonTypeCodes<kW>.String);
        }
        
        /// <summary>
        /// Returns the Name setting if set. Otherwise it returns the file name part of FilePath, or
        /// FilePath itself if Vo.FileName throws. It throws when neither setting is given.
        /// </summary>
        protected internal string GetFileName() {
            if (!Vo.IsNullOrEmpty(Settings.GetValue("Name"))) {
                return Settings.GetValue("name");
            }
            string filePath = Settings.GetValue("FilePath");
            if (Vo.IsNullOrEmpty(filePath)) {
                throw ErrorFactory.Create("500", "Column '{0}' or '{1}' is required.", new object[] { "FilePath", "Name" });
            }
            try {
                return Vo.FileName(filePath);
            }
            catch (System.Exception) {
                return filePath;
            }
        }
        
        /// <summary>
        /// Picks the repeat path in this order: the explicit xpath, then /json/issues for search
        /// queries, then /json for single objects, then CloudXPath when T is true, then XPath, and
        /// finally /json.
        /// </summary>
        protected internal string GetRepeatXPath(bool isSingleObject, bool isSearch, string xpath) {
            if (!Vo.IsNullOrEmpty(xpath)) {
                return xpath;
            }
            if (((JqlQueryBuilder)base.Builder).g() || isSearch) {
                return "/json/issues";
            }
            if (isSingleObject) {
                return "/json";
            }
            if (T && !Vo.IsNullOrEmpty(Settings.GetValue("CloudXPath"))) {
                return Settings.GetValue("CloudXPath");
            }
            if (!Vo.IsNullOrEmpty(Settings.GetValue("XPath"))) {
                return Settings.GetValue("XPath");
            }
            return "/json";
        }
        
        /// <summary>
        /// Sets the paging paths, and for the four nested tables also their inner total and
        /// maxResults paths. It then maps each column to a read path, or collects it as a custom
        /// field when it has a custom field type and no aggregate entry. Audit is the only table
        /// shown here that pages with offset and limit.
        /// </summary>
        protected internal void RegisterXPaths(LookupMap<string, KG> customFields, string repeatXPath) {
            RestOperation.SetColumnPath(Settings, "__total", "/json/total");
            RestOperation.SetColumnPath(Settings, "__isLast", "/json/isLast");
            if (Vo.ao(TableName, "Audit")) {
                RestOperation.SetColumnPath(Settings, "__startat", "/json/offset");
                RestOperation.SetColumnPath(Settings, "__maxresults", "/json/limit");
            } else {
                RestOperation.SetColumnPath(Settings, "__startat", "/json/startAt");
                RestOperation.SetColumnPath(Settings, "__maxresults", "/json/maxResults");
            }
            string nestedPath = null;
            if (Vo.ao(TableName, "comments")) {
                nestedPath = "/json/issues/fields/comment/";
            } else if (Vo.ao(TableName, "issuechangelogs")) {
                nestedPath = "/json/issues/changelog/";
            } else if (Vo.ao(TableName, "worklogs")) {
                nestedPath = "/json/issues/fields/worklog/";
            } else if (Vo.ao(TableName, "attachments")) {
                nestedPath = "/json/issues/fields/attachment/";
            }
            if (nestedPath != null) {
                RestOperation.SetColumnPath(Settings, "tableTotal", nestedPath + "total");
                RestOperation.SetColumnPath(Settings, "tableMax", nestedPath + "maxResults");
            }
            EvdeFen.Sql.ColumnInfo[] columns = base.Columns.f();
            foreach (EvdeFen.Sql.ColumnInfo column in columns) {
                string customFieldType = column.GetExtraInfo("other:customFieldType");
                // Custom fields are keyed by their relativexpath with "/" replaced by "_", e.g.
                // "fields/cf" becomes "fields_cf", and they get no column path here. A later Put
                // with the same key goes into the same map.
                if (!Vo.IsNullOrEmpty(customFieldType) && column.GetExtraInfo("other:aggregate") == null) {
                    string key = Vo.Replace(column.GetExtraInfo("other:relativexpath"), "/", "_");
                    KG customField = new KG(column.GetColumnName(), customFieldType, key);
                    customFields.Put(key, customField);
                } else {
                    string relativePath = column.GetExtraInfo("other:relativexpath");
                    // Relative paths hang off the repeat path, e.g. "fields/status" under
                    // "/json/issues" gives "/json/issues/fields/status"; absolute paths are used
                    // as given, and a column with neither gets no path.
                    if (!Vo.IsNullOrEmpty(relativePath)) {
                        RestOperation.SetColumnPath(Settings, column.GetColumnName(), repeatXPath + "/" + relativePath);
                    } else if (!Vo.IsNullOrEmpty(column.GetExtraInfo("other:absolutexpath"))) {
                        RestOperation.SetColumnPath(Settings, column.GetColumnName(), column.GetExtraInfo("other:absolutexpath"));
                    }
                }
            }
        }
        
        /// <summary>
        /// Lowercases the type name before matching, so "MultiSelect" and "multiselect" give the
        /// same kind; null and any unlisted name give Kz.None, which sends the field down the
        /// non-custom branch of I.
        /// </summary>
        public static Kz a(string customFieldType) {
            if (customFieldType == null) {
                return Kz.None;
            }
            switch (customFieldType.ToLower()) {
                case "labels":
                    return Kz.Labels;
                case "gh-sprint":
                    return Kz.Sprint;
                case "project":
                    return Kz.Project;
                case "multigrouppicker":
                    return Kz.MultiGroupPicker;
                case "multiuserpicker":
                    return Kz.MultiUserPicker;
                case "userpicker":
                    return Kz.UserPicker;
                case "grouppicker":
                    return Kz.GroupPicker;
                case "select":
                    return Kz.Select;
                case "multiselect":
                    return Kz.MultiSelect;
                case "multicheckboxes":
                    return Kz.MultiCheckboxes;
                case "cascadingselect":
                    return Kz.CascadingSelect;
                case "radiobuttons":
                    return Kz.RadioButtons;
                case "datetime":
                    return Kz.DateTime;
                case "textarea":
                    return Kz.TextArea;
                default:
                    return Kz.None;
            }
        }
        
        /// <summary>
        /// Groups a column name (F) with its custom field key (A) and the kind parsed from its type
        /// string (Q); note the constructor takes the column name first but stores the parsed kind
        /// first.
        /// </summary>
        public sealed class KG {
            
            public Kz Q;
            
            public string A;
            
            public string F;
            
            public KG(string columnName, string customFieldType, string key) {
                Q = JiraOperation.a(customFieldType);
                this.A = key;
                this.F = columnName;
            }
        }
    }
    
    /// <summary>
    /// Runs a delete in one of two modes. When the DELETE has a sub-select, the temp table rows go
    /// to BF and response rows to Bx; otherwise Bk builds the request and response rows go to
    /// OnRow. The request is sent with Method and RepeatPath as set by BL, and the affected-row
    /// result is reported from whichever data that mode collected.
    /// </summary>
    internal abstract class JiraDeleteOperation : JiraOperation, kpk, nk, IOperationStep {
        
        protected internal SubConnection subConnection;
        
        protected internal string selectTableName;
        
        /// <summary>
        /// Rows collected for the sub-select mode; they are handed with resultColumns to
        /// OperationHelpers.Aj after the request.
        /// </summary>
        protected internal kqJ<ValueRow> deletedRows = new kqJ<ValueRow>();
        
        protected internal EvdeFen.Sql.ColumnInfo[] resultColumns = null;
        
        /// <summary>
        /// Lets a subclass report one affected row when no response rows were collected in the
        /// plain mode.
        /// </summary>
        protected internal bool hasAffectedRow = false;
        
        protected JiraDeleteOperation() {
        }
        
        public abstract void Bk();
        
        /// <summary>
        /// BL must run before Bw, since Bw relies on the Query, Connection and Request that SetUp
        /// prepares.
        /// </summary>
        public virtual void RunStep(OperationContext context) {
            this.BL(context);
            Bw();
        }
        
        public virtual void BL(OperationContext context) {
            SetUp(context);
            Method = "delete";
            // Set after SetUp, so these values replace anything SetUp or the table settings chose
            // for the delete request.
            this.RepeatPath = "/";
        }
        
        public virtual void Bw() {
            if (Query.GetDelete().GetSelect() != null) {
                selectTableName = Query.GetDelete().GetSelect().GetTableName();
                subConnection = Connection.CreateSubConnection();
                SubQueryRows rows;
                try {
                    // An empty select table name passes null rows to BF instead of reading a temp
                    // table; a failed read is rethrown as MJ carrying the original exception's
                    // message.
                    rows = Vo.IsNullOrEmpty(selectTableName) ? null : subConnection.ReadTempTable(new EvdeFen.Sql.SqlTable(selectTableName));
                }
                catch (System.Exception ex) {
                    throw new MJ(ExceptionText.GetMessage(ex));
                }
                this.BF(rows);
            }
            else {
                this.Bk();
            }
            // The request is sent only when a handler exists, with this operation as the row
            // callback target, so response rows arrive through OnRequestRow.
            if (Handler != null) {
                Request.Iq(Url);
                Request.t(this.RepeatPath);
                Request.b(Method);
                y((IOperationStep)Handler, Settings, (nk)this, Request);
            }
            // Result reporting follows the mode: sub-select deletes report through
            // OperationHelpers.Aj, otherwise the collected Rows count and rows are used, and
            // hasAffectedRow alone yields a count of 1.
            if (subConnection != null) {
                OperationHelpers.Aj(resultColumns, subConnection, deletedRows);
            } else if (this.Rows.wT() > 0) {
                ChangeResult.SetRowsAffected(Context, this.Rows.wT());
                ChangeResult.AddRows(Context, this.Rows);
            } else if (hasAffectedRow) {
                ChangeResult.SetRowsAffected(Context, 1);
            }
        }
        
        /// <summary>
        /// Subclasses that support the sub-select mode must override BF and Bx; the base versions
        /// throw Eq.
        /// </summary>
        public virtual void BF(SubQueryRows rows) {
            throw new Eq("Generic Delete", "You must override this method.");
        }
        
        public virtual void Bx(ValueRow row) {
            throw new Eq("Generic Delete", "You must override this method.");
        }
        
        /// <summary>
        /// Routes each response row by mode: the sub-select mode goes to Bx, and the plain mode
        /// goes to OnRow.
        /// </summary>
        public virtual void OnRequestRow(ValueRow row) {
            if (subConnection != null) {
                this.Bx(row);
            } else {
                this.OnRow(row);
            }
        }
        
        public virtual void OnRow(ValueRow row) {
            Context.PushRow();
        }
        
        public string GetResultName() {
            return null;
        }
    }
    
    /// <summary>
    /// Runs SetUp, then the q hook, which does nothing by default, then calls OperationHelpers.K
    /// with an empty map.
    /// </summary>
    internal abstract class JiraActionOperation : JiraOperation, IOperationStep {
        
        protected JiraActionOperation() {
        }
        
        public virtual void RunStep(OperationContext context) {
            SetUp(context);
            q();
            OperationHelpers.K(context, new LookupMap<string, koU>(), new object());
        }
        
        /// <summary>
        /// Assigns no handler, table setup or builder, so the Builder null checks in SetUp and Be
        /// skip their query-builder steps unless something else sets Builder.
        /// </summary>
        public override void CreateHandlers() {
        }
        
        public virtual void q() {
        }
        
        public string GetResultName() {
            return "";
        }
    }
}
