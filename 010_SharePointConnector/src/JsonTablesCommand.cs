/*
 * Builds table-listing rows for a JSON data source and runs a connection check.
 * JsonTablesCommand.Exec reads the catalog and schema names and then takes one of two paths. In
 * backwards-compatibility mode it pushes a single row. Otherwise PushJsonMetadataTables derives
 * rows from JSON paths, choosing between JSONROWS format, a named root table, one table per
 * repeated path with parent links (relational), or one table named after a common path.
 * ParseJsonPaths and ToJsonPath turn path attributes into normalized paths and then into
 * "$"-rooted expressions. TestConnectionCommand probes tables, views and columns, and
 * ConnectionAttributeCopier fills empty item attributes from connection properties.
 */
using System;

namespace SharePointConnector {
    /// <summary>
    /// Lists tables for a JSON source. CatalogName and SchemaName are assigned only in Exec, so the
    /// push methods write whatever those fields hold at the time they are called.
    /// </summary>
    internal class JsonTablesCommand : BaseJsonOperation, RSSBus.RSBOperation {
        internal string CatalogName;
        internal string SchemaName;

        public string Info() {
            return "";
        }

        public void Exec(RSSBus.RSBContext context) {
            // Runs first, ahead of every use of j, i and m in this class.
            w(context);
            CatalogName = j.GetCatalogName();
            SchemaName = j.GetSchemaName();
            // When TableLookup.UD(i) is false, Exec pushes no rows at all.
            if (TableLookup.UD(i)) {
                // A missing BackwardsCompatibilityMode attribute counts as false. In that mode
                // only the first resolved file is reported, and a null result from ResolveFiles
                // passes a null uri on.
                if (StringUtil.ToBool(m.GetAttr("BackwardsCompatibilityMode"), false)) {
                    string[] files = PathResolver.ResolveFiles(m.GetAttr("URI", 0), i, m, true);
                    PushTableRow(context, files != null ? files[0] : null);
                }
                else {
                    // The result is kept for later. Only the JSONROWS row and the common-path row
                    // copy it into other:pusherrorsinresultset; the root-table and relational rows
                    // do not.
                    PushErrorsInResultSet = PathResolver.ValidateUris(i, m, K, U);
                    PushJsonMetadataTables(context);
                }
            }
        }

        /// <summary>
        /// The TableName connection property wins over everything else. If it is empty and m still
        /// has a uri attribute, the row is named "JSONData". If neither is set, nothing is pushed.
        /// The uri argument is written as-is and may be null.
        /// </summary>
        public void PushTableRow(RSSBus.RSBContext context, string uri) {
            if (!StringUtil.IsNullOrEmpty(j.GetConnectionProperty("TableName"))) {
                i.SetOutput("BaseCatalogName", CatalogName);
                i.SetOutput("BaseSchemaName", SchemaName);
                i.SetOutput("tablename", j.GetConnectionProperty("TableName"));
                i.SetOutput("TableType", "TABLE");
                i.SetOutput("other:uri", uri);
                i.PushItem();
            }
            else if (!StringUtil.IsNullOrEmpty(m.GetAttr("uri"))) {
                i.SetOutput("BaseCatalogName", CatalogName);
                i.SetOutput("BaseSchemaName", SchemaName);
                i.SetOutput("tablename", "JSONData");
                i.SetOutput("TableType", "TABLE");
                i.SetOutput("other:uri", uri);
                i.PushItem();
            }
        }

        public void PushJsonMetadataTables(RSSBus.RSBContext context) {
            if (!StringUtil.IsNullOrEmpty(m.GetAttr("metadatadiscoveryuri"))) {
                m.SetAttr("uri", m.GetAttr("metadatadiscoveryuri"));
            }
            // Used for the "/json" root path and as the fallback name in the non-relational
            // branch.
            string defaultTableName = BaseJsonOperation.k(m, null);
            // An empty JSONFormat defaults to "JSON", and the comparison is case-insensitive
            // through ToUpper. Only "JSONROWS" takes this branch.
            if (StringUtil.IfEmpty(j.GetConnectionProperty("JSONFormat"), "JSON").ToUpper().Equals("JSONROWS")) {
                if (StringUtil.IsNullOrEmpty(m.GetAttr("JSONPath"))) {
                    throw new RSSBus.RSBException("JSONSysTables", "A JSONPath value must be specified when using the " + j.GetConnectionProperty("JSONFormat").ToUpper() + " JSONFormat.");
                }
                // JSONROWS produces exactly one row. Its path kinds are set as separate outputs on
                // that row.
                i.SetOutput("BaseCatalogName", CatalogName);
                i.SetOutput("BaseSchemaName", SchemaName);
                // Each path may carry one of four prefixes. The numbers 7, 11, 4 and 9 passed
                // below are the lengths of "column:", "columnname:", "row:" and "rowvalue:". A
                // path with none of these prefixes is treated as the rows path. A later path of
                // the same kind overwrites the output set by an earlier one.
                StringList<string> jsonPaths = ParseJsonPaths(m.GetAttr("jsonpath"));

                using (ItemEnumerator<string> scan = jsonPaths.c()) {
                    while (scan.MoveNext()) {
                        string path = scan.Current;
                        if (path.StartsWith("column:")) {
                            i.SetOutput("columnspath", ToJsonPath(StringSlicer.P(path, 7)));
                        }
                        else if (path.StartsWith("columnname:")) {
                            i.SetOutput("columnnamepath", ToJsonPath(StringSlicer.P(path, 11)));
                        }
                        else if (path.StartsWith("row:")) {
                            i.SetOutput("rowspath", ToJsonPath(StringSlicer.P(path, 4)));
                        }
                        else if (path.StartsWith("rowvalue:")) {
                            i.SetOutput("rowvaluepath", ToJsonPath(StringSlicer.P(path, 9)));
                        }
                        else {
                            i.SetOutput("rowspath", ToJsonPath(path));
                        }
                    }
                }

                // The ToUpper call cannot see an empty property here, because the "JSON" default
                // never matches "JSONROWS".
                i.SetOutput("jsonformat", j.GetConnectionProperty("JSONFormat").ToUpper());
                i.SetOutput("tablename", defaultTableName);
                i.SetOutput("TableType", "TABLE");
                if (PushErrorsInResultSet) { i.SetOutput("other:pusherrorsinresultset", "TRUE"); }
                i.PushItem();
            }
            else if (!StringUtil.IsNullOrEmpty(m.GetAttr("uri", 0))) {
                string metadataUri = m.GetAttr("uri", 0);
                // An empty DataModel defaults to DOCUMENT. Only RELATIONAL, in any case, turns on
                // the one-table-per-path split below.
                bool relational = StringUtil.IfEmpty(j.GetConnectionProperty("DataModel"), "DOCUMENT").ToUpperInvariant().Equals("RELATIONAL");
                // The separator defaults to "_". It joins path segments when table names are
                // lengthened to resolve clashes.
                string separator = StringUtil.IfEmpty(j.GetConnectionProperty("PathSeparator"), "_");
                PathBuilder jsonPathBuilder = new PathBuilder();
                StringList<string> repeatPaths;
                // With no jsonpath attribute, the repeat paths come from each item of the
                // JsonStreamTablesParser feed, in feed order. Unlike ParseJsonPaths, this path
                // does not drop duplicate entries.
                if (StringUtil.IsNullOrEmpty(m.GetAttr("jsonpath"))) {
                    RSSBus.RSBItem[] elements = i.GetFeed(new JsonStreamTablesParser(), m, null);
                    repeatPaths = new StringList<string>();
                    for (int index = 0; index < elements.Length; index++) {
                        string repeatElement = elements[index].GetAttr("repeatelement");
                        repeatPaths.Add(repeatElement);
                        // Adds ";" only between entries, so a single path produces no separator.
                        if (jsonPathBuilder.b() > 0) {
                            jsonPathBuilder.mA(";");
                        }
                        jsonPathBuilder.mA(ToJsonPath(repeatElement));
                    }
                }
                else {
                    // Explicit paths come deduplicated from ParseJsonPaths. Their "$" forms are
                    // joined with ";" in the same way as discovered paths.
                    repeatPaths = ParseJsonPaths(m.GetAttr("jsonpath"));

                    using (ItemEnumerator<string> scan = repeatPaths.c()) {
                        while (scan.MoveNext()) {
                            string path = scan.Current;
                            if (jsonPathBuilder.b() > 0) {
                                jsonPathBuilder.mA(";");
                            }
                            jsonPathBuilder.mA(ToJsonPath(path));
                        }
                    }
                }

                BaseJsonOperation.X(repeatPaths, j.GetConnectionProperty("DataModel"));
                string rootTableName = j.GetConnectionProperty("TableName");
                // The named root table applies only outside the relational model. A TableName
                // combined with RELATIONAL is ignored here, and the branch falls through to the
                // per-path split.
                if (!(relational || StringUtil.IsNullOrEmpty(rootTableName))) {
                    i.SetOutput("BaseCatalogName", CatalogName);
                    i.SetOutput("BaseSchemaName", SchemaName);
                    i.SetOutput("tablename", rootTableName);
                    i.SetOutput("TableType", "TABLE");
                    i.SetOutput("other:metadatadiscoveryuri", metadataUri);
                    if (jsonPathBuilder.b() > 0) {
                        i.SetOutput("other:jsonpath", jsonPathBuilder.ToString());
                    }
                    i.PushItem();
                }
                else if (relational) {
                    // Gives each repeat path a unique table name. A name starts as the path's last
                    // segment and is lengthened only when it clashes. tablePaths maps names to
                    // paths, and visitedNames records names already seen.
                    StringMap<string, string> visitedNames = new StringMap<string, string>(), tablePaths = new StringMap<string, string>();
                    for (int index = 0; index < repeatPaths.QG(); index++) {
                        string path = repeatPaths.Cf(index);
                        string[] segments = StringUtil.wU(path, true, "/");
                        // segmentIndex points at the segment that currently heads the name. It
                        // moves toward zero as earlier segments are prepended.
                        int segmentIndex = segments.Length - 1;
                        string name = StringUtil.wI(segments[segmentIndex], ".", separator);
                        bool isArrayElement = false, existingIsArray = false;
                        // A last segment equal to NameUtilities.W is replaced by the segment
                        // before it. The path is flagged as an array element for the "_child"
                        // handling below.
                        if (name.Equals(NameUtilities.W)) {
                            segmentIndex--;
                            name = segments[segmentIndex];
                            isArrayElement = true;
                        }
                        // A clash on the first segment cannot be lengthened, so a number is
                        // appended starting at 2. For example, with "items" and "items2" taken,
                        // the name becomes "items3".
                        if (segmentIndex == 0 && tablePaths.ContainsKey(name)) {
                            int suffix = 2;
                            while (tablePaths.ContainsKey(name + suffix)) {
                                suffix++;
                            }
                            name = name + suffix;
                        }
                        // The root path always takes defaultTableName, overriding any suffix just
                        // added.
                        if (path.Equals("/json")) {
                            name = defaultTableName;
                        }

                        while (visitedNames.ContainsKey(name) && segmentIndex > 0) {
                            visitedNames.Wu(name, "");
                            if (tablePaths.ContainsKey(name)) {
                                string existingPath = tablePaths.X(name);
                                // The same path already holds this name, so the name is left as it
                                // stands.
                                if (existingPath.Equals(path)) {
                                    break;
                                }
                                string[] existingSegments = StringUtil.wU(existingPath, true, "/");
                                int existingIndex = existingSegments.Length - 1;
                                // For an earlier table on the root path, the clashing name itself
                                // is the starting point for its longer name.
                                string existingName = existingPath.Equals("/json") ? name : existingSegments[existingIndex];
                                if (existingName.Equals(NameUtilities.W)) {
                                    existingIndex--;
                                    if (existingIndex > 0) {
                                        existingName = existingSegments[existingIndex];
                                    }
                                    existingIsArray = true;
                                }

                                // The earlier table's name gains preceding segments until it is
                                // longer than the new name or the index reaches 0. Segment 0 is
                                // never prepended. A segment equal to NameUtilities.W is joined
                                // with "_child_" instead of the separator.
                                while (existingName.Length <= name.Length && existingIndex > 0) {
                                    existingIndex--;
                                    if (existingIndex == 0) {
                                        break;
                                    }
                                    if (existingSegments[existingIndex].Equals(NameUtilities.W)) {
                                        existingName = existingSegments[existingIndex] + "_child_" + existingName;
                                    }
                                    else {
                                        existingName = existingSegments[existingIndex] + separator + existingName;
                                    }
                                }

                                // Only an earlier array-element table whose lengthened name is
                                // already taken gets "_child" here, and only when the current path
                                // is not itself an array element.
                                if (!isArrayElement && existingIsArray && tablePaths.ContainsKey(existingName)) {
                                    existingName += "_child";
                                }

                                // The earlier path is moved under existingName, so both the
                                // earlier and the current table end up with longer, distinct
                                // names.
                                tablePaths.c(name);
                                tablePaths.Wu(existingName, existingPath);
                                visitedNames.Wu(existingName, "");
                            }
                            segmentIndex--;
                            if (segmentIndex > 0) {
                                name = segments[segmentIndex] + separator + name;
                            }
                        }

                        // An array-element path whose name is still taken is marked with "_child"
                        // before the numeric suffix check.
                        if (isArrayElement && tablePaths.ContainsKey(name)) {
                            name += "_child";
                        }

                        if (segmentIndex == 0 && tablePaths.ContainsKey(name)) {
                            int suffix = 2;
                            while (tablePaths.ContainsKey(name + suffix)) {
                                suffix++;
                            }
                            name = name + suffix;
                        }

                        visitedNames.Wu(name, "");
                        tablePaths.Wu(name, path);
                    }

                    visitedNames.Clear();
                    StringMap<string, string> tableNamesByPath = new StringMap<string, string>();

                    KeyEnumerator keys = tablePaths.M();
                    while (keys.mi()) {
                        string name = (string)keys.mB();
                        tableNamesByPath.Wu(tablePaths.X(name), name);
                    }

                    keys = tablePaths.M();
                    while (keys.mi()) {
                        string name = (string)keys.mB();
                        string path = tablePaths.X(name);
                        i.SetOutput("BaseCatalogName", CatalogName);
                        i.SetOutput("BaseSchemaName", SchemaName);
                        i.SetOutput("tablename", name);
                        i.SetOutput("TableType", "TABLE");
                        i.SetOutput("other:metadatadiscoveryuri", metadataUri);
                        i.SetOutput("other:jsonpath", ToJsonPath(path));
                        // For each table, excludePaths joins with ";" every other repeat path
                        // nested under it. parentPath is the longest repeat path that encloses it.
                        // The trailing "/" in both checks keeps "/json/ab" from counting as inside
                        // "/json/a". For example, with /json/a, /json/a/b and /json/a/b/c, the
                        // table for /json/a/b excludes "/json/a/b/c" and has parent "/json/a".
                        PathBuilder excludePaths = new PathBuilder();
                        string parentPath = "";
                        using (ItemEnumerator<string> scan = repeatPaths.c()) {
                            while (scan.MoveNext()) {
                                string candidate = scan.Current;
                                if (!candidate.Equals(path)) {
                                    if (candidate.StartsWith(path + "/")) {
                                        if (excludePaths.b() > 0) {
                                            excludePaths.mA(";");
                                        }
                                        excludePaths.mA(candidate);
                                    }
                                    else if (path.StartsWith(candidate + "/")) {
                                        if (candidate.Length > parentPath.Length) {
                                            parentPath = candidate;
                                        }
                                    }
                                }
                            }
                        }
                        i.SetOutput("other:excludepaths", excludePaths.ToString());
                        // A top-level table keeps parentPath "", which ToJsonPath turns into "",
                        // so its parenttablepath output is empty.
                        if (tableNamesByPath.ContainsKey(parentPath)) {
                            i.SetOutput("other:parenttablename", tableNamesByPath.X(parentPath));
                        }
                        i.SetOutput("other:parenttablepath", ToJsonPath(parentPath));
                        i.PushItem();
                    }
                }
                else {
                    // Starts from the first path and switches to any later path that is a prefix
                    // of the current choice. Paths /json/a/b then /json/a give /json/a. Paths
                    // /json/a then /json/c stay at /json/a.
                    string commonPath = "";
                    using (ItemEnumerator<string> scan = repeatPaths.c()) {
                        while (scan.MoveNext()) {
                            string candidate = scan.Current;
                            if (commonPath.Length == 0) {
                                commonPath = candidate;
                            }
                            else if (commonPath.StartsWith(candidate)) {
                                commonPath = candidate;
                            }
                        }
                    }
                    // The name is the text after the last '/'. For "/json/items" that is "items".
                    // If that text equals NameUtilities.W, the previous segment is used, and if no
                    // such segment exists past position 0, defaultTableName is used. The root path
                    // "/json" also maps to defaultTableName.
                    string tableName = defaultTableName;
                    if (!StringUtil.IsNullOrEmpty(commonPath)) {
                        int slash = commonPath.LastIndexOf('/');
                        tableName = StringSlicer.P(commonPath, slash + 1);
                        if (tableName.Equals(NameUtilities.W)) {
                            commonPath = StringSlicer.F(commonPath, 0, slash);
                            slash = commonPath.LastIndexOf('/');
                            if (slash > 0) {
                                tableName = StringSlicer.P(commonPath, slash + 1);
                            }
                            else {
                                tableName = defaultTableName;
                            }
                        }
                        else if (commonPath.Equals("/json")) {
                            tableName = defaultTableName;
                        }
                    }
                    i.SetOutput("BaseCatalogName", CatalogName);
                    i.SetOutput("BaseSchemaName", SchemaName);
                    i.SetOutput("tablename", StringUtil.wI(tableName, ".", separator));
                    i.SetOutput("TableType", "TABLE");
                    i.SetOutput("other:metadatadiscoveryuri", metadataUri);
                    if (PushErrorsInResultSet) { i.SetOutput("other:pusherrorsinresultset", "TRUE"); }
                    if (jsonPathBuilder.b() > 0) {
                        i.SetOutput("other:jsonpath", jsonPathBuilder.ToString());
                    }
                    i.PushItem();
                }
            }
        }

        /// <summary>
        /// Splits jsonPath with ";" as the delimiter and normalizes each part through
        /// NameUtilities.e. Repeated results are dropped, and the first occurrence keeps its
        /// position.
        /// </summary>
        private StringList<string> ParseJsonPaths(string jsonPath) {
            string[] parts = StringUtil.wU(jsonPath, true, ";");
            StringList<string> paths = new StringList<string>();
            for (int index = 0; index < parts.Length; index++) {
                string part = parts[index];
                string path;
                if (StringUtil.IfEmpty(j.GetConnectionProperty("JSONFormat"), "JSON").ToUpper().Equals("JSONROWS")) {
                    // Under JSONROWS, a prefix that ends in a colon is kept verbatim, and only the
                    // text after the colon goes to NameUtilities.e. For "row:$.items" the split
                    // falls at index 4, just after "row:". ":$" is checked before ":/". A colon at
                    // index 0 does not count as a prefix.
                    if (part.IndexOf(":$") > 0) {
                        path = StringSlicer.F(part, 0, part.IndexOf(":$") + 1) + NameUtilities.e(StringSlicer.P(part, part.IndexOf(":$") + 1));
                    }
                    else if (part.IndexOf(":/") > 0) {
                        path = StringSlicer.F(part, 0, part.IndexOf(":/") + 1) + NameUtilities.e(StringSlicer.P(part, part.IndexOf(":/") + 1));
                    }
                    else {
                        path = NameUtilities.e(part);
                    }
                }
                else {
                    path = NameUtilities.e(part);
                }

                if (!paths.Contains(path)) {
                    paths.Add(path);
                }
            }

            return paths;
        }

        /// <summary>
        /// Turns a "/json"-rooted path into a "$" expression. "/json" alone gives "$.". Otherwise
        /// the leading five characters "/json" are dropped, and a path that is "/json" plus nothing
        /// else becomes "".
        /// </summary>
        private string ToJsonPath(string path) {
            string result;
            if (path.Equals("/json")) {
                result = "$.";
            }
            else {
                string relative = path.StartsWith("/json") ? StringSlicer.P(path, 5) : path;
                if (relative.Length == 0) {
                    result = "";
                }
                else {
                    // When the path contains a dot, each non-empty segment that has one is wrapped
                    // in brackets. This keeps the dot from being confused with the "." that
                    // replaces "/". For example, "/json/a.b/c" is rebuilt as "/[a.b]/c" before the
                    // final step.
                    if (path.IndexOf('.') > 0) {
                        string[] segments = StringUtil.Split(relative, "/");
                        relative = "";
                        for (int index = 0; index < segments.Length; index++) {
                            string segment = segments[index];
                            if (segment.Length == 0) {
                                continue;
                            }

                            relative += "/";
                            if (segment.IndexOf(".") >= 0) {
                                relative = relative + "[" + segment + "]";
                            }
                            else {
                                relative += segment;
                            }
                        }
                    }
                    result = "$" + StringUtil.wI(relative, "/", ".");
                }
            }
            return result;
        }

        /// <summary>
        /// Set by Exec from ValidateUris. Read only when building the JSONROWS row and the
        /// common-path row.
        /// </summary>
        internal bool PushErrorsInResultSet = false;
    }

    /// <summary>
    /// Checks that metadata can be read through the current connection and pushes a single success
    /// row when it can.
    /// </summary>
    internal class TestConnectionCommand : BaseJsonOperation, RSSBus.RSBOperation {
        public string Info() {
            return "";
        }

        public void Exec(RSSBus.RSBContext context) {
            w(context);
            // Runs outside the try block, so its exceptions are not wrapped as
            // AzureConfigException. Its result is not used.
            PathResolver.ValidateUris(i, m, K, U);
            string uri = m.GetAttr("uri", 0);
            try {
                // Tables are tried first, then views. Reading the columns of the first entry
                // exercises the metadata path end to end.
                EvdeFen.Sql.TableInfo[] tables = j.GetTables(j.GetCatalogName(), j.GetSchemaName(), null);
                if (!(tables != null && tables.Length != 0)) {
                    tables = j.GetViews(j.GetCatalogName(), j.GetSchemaName(), null);
                }

                if (tables != null && tables.Length > 0) {
                    j.GetColumns(tables[0].GetCatalogName(), tables[0].GetSchemaName(), tables[0].GetTableName());
                }
                else if (StringUtil.IsNullOrEmpty(uri)) {
                    throw new RSSBus.RSBException("TestConnection", "URI or DataSource must be set if schemas are not available in " + j.st());
                }
            } catch (System.Exception ex) {
                throw new AzureConfigException(ex);
            }

            i.SetOutput("success", "true");
            i.PushItem();
        }
    }

    /// <summary>
    /// Copies connection properties onto an item. An attribute already set on the item wins, and a
    /// property is copied only when it is non-empty. There are two exceptions. uriseparator is
    /// always overwritten, with "," as the default. connectionid is set whenever _userconnection is
    /// non-empty.
    /// </summary>
    internal class ConnectionAttributeCopier {
        public static void CopyConnectionAttributes(RSSBus.RSBContext context, RSSBus.RSBItem item) {
            // The context object under "connection" must be an IDataConnection. The filelocation
            // step also casts it to ConnectionInfo, and a failed cast throws InvalidCastException.
            EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection)context.GetObject("connection");
            TableLookup.b(item, connection);
            if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("_userconnection"))) {
                item.SetAttr("connectionid", connection.GetConnectionProperty("_userconnection"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("filelocation")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("Location"))) {
                item.SetAttr("filelocation", ((ConnectionInfo)connection).st());
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("backwardscompatibilitymode")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("BackwardsCompatibilityMode"))) {
                item.SetAttr("backwardscompatibilitymode", connection.GetConnectionProperty("BackwardsCompatibilityMode"));
            }

            item.SetAttr("uriseparator", StringUtil.IfEmpty(connection.GetConnectionProperty("URISeparator"), ","));
            // uri is filled before PathResolver.ConfigureConnection runs, so that call sees the
            // connection's URI when the item had none.
            if (StringUtil.IsNullOrEmpty(item.GetAttr("uri")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("URI"))) {
                item.SetAttr("uri", connection.GetConnectionProperty("URI"));
            }

            PathResolver.ConfigureConnection(context, item, connection);
            if (StringUtil.IsNullOrEmpty(item.GetAttr("xpath")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("XPath"))) {
                item.SetAttr("xpath", connection.GetConnectionProperty("XPath"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("flattenarrays")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("FlattenArrays"))) {
                item.SetAttr("flattenarrays", connection.GetConnectionProperty("FlattenArrays"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("flattenobjects")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("FlattenObjects"))) {
                item.SetAttr("flattenobjects", connection.GetConnectionProperty("FlattenObjects"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("qualifycolumns")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("QualifyColumns"))) {
                item.SetAttr("qualifycolumns", connection.GetConnectionProperty("QualifyColumns"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("dropprefixcount")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("DropPrefixCount"))) {
                item.SetAttr("dropprefixcount", connection.GetConnectionProperty("DropPrefixCount"));
            }

            // The DataModel value is uppercased and must match one of three DataModelNames
            // constants. Anything else throws instead of being copied.
            if (StringUtil.IsNullOrEmpty(item.GetAttr("datamodel")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("DataModel"))) {
                string dataModel = connection.GetConnectionProperty("DataModel").ToUpperInvariant();
                if (!(dataModel.ToUpper().Equals(DataModelNames.crb) || dataModel.ToUpper().Equals(DataModelNames.crc) || dataModel.ToUpper().Equals(DataModelNames.X))) {
                    throw new RSSBus.RSBException("JSONStreamTablesParser", "Invalid DataModel Specified: " + dataModel);
                }

                item.SetAttr("datamodel", dataModel);
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("pushattributes")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("PushAttributes"))) {
                item.SetAttr("pushattributes", connection.GetConnectionProperty("PushAttributes"));
            }

            // Only XML and XMLTABLE are accepted, in any case, and the value is stored uppercased.
            if (StringUtil.IsNullOrEmpty(item.GetAttr("xmlformat")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("XMLFormat"))) {
                string xmlFormat = connection.GetConnectionProperty("XMLFormat").ToUpper();
                if (!(xmlFormat.Equals("XML") || xmlFormat.Equals("XMLTABLE"))) {
                    throw new RSSBus.RSBException("ProviderXML", "Invalid XMLFormat Specified: " + xmlFormat);
                }

                item.SetAttr("xmlformat", xmlFormat);
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("rowscandepth")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("RowScanDepth"))) {
                item.SetAttr("rowscandepth", connection.GetConnectionProperty("RowScanDepth"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("pagesize")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("PageSize"))) {
                item.SetAttr("pagesize", connection.GetConnectionProperty("PageSize"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("typedetectionscheme")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("typedetectionscheme"))) {
                item.SetAttr("typedetectionscheme", connection.GetConnectionProperty("typedetectionscheme"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("metadatadiscoveryuri")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("MetadataDiscoveryURI"))) {
                item.SetAttr("metadatadiscoveryuri", connection.GetConnectionProperty("MetadataDiscoveryURI"));
            }

            // tableidentificationoptions, pushkeycolumn and prefixcolumns are stored uppercased.
            // The other copied properties are stored as given.
            if (StringUtil.IsNullOrEmpty(item.GetAttr("tableidentificationoptions")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("TableIdentificationOptions"))) {
                item.SetAttr("tableidentificationoptions", connection.GetConnectionProperty("TableIdentificationOptions").ToUpper());
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("pushkeycolumn")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("PushKeyColumn"))) {
                item.SetAttr("pushkeycolumn", connection.GetConnectionProperty("PushKeyColumn").ToUpper());
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("keycolumnname")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("KeyColumnName"))) {
                item.SetAttr("keycolumnname", connection.GetConnectionProperty("KeyColumnName"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("columnprefixdelimiter")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("ColumnPrefixDelimiter"))) {
                item.SetAttr("columnprefixdelimiter", connection.GetConnectionProperty("ColumnPrefixDelimiter"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("prefixcolumns")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("PrefixColumns"))) {
                item.SetAttr("prefixcolumns", connection.GetConnectionProperty("PrefixColumns").ToUpper());
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("pathdelimiter")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("PathDelimiter"))) {
                item.SetAttr("pathdelimiter", connection.GetConnectionProperty("PathDelimiter"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("identifyaggregates")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("IdentifyAggregates"))) {
                item.SetAttr("identifyaggregates", connection.GetConnectionProperty("IdentifyAggregates"));
            }

            // The TableName connection property is stored on the item under a different name,
            // roottablename.
            if (StringUtil.IsNullOrEmpty(item.GetAttr("roottablename")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("TableName"))) {
                item.SetAttr("roottablename", connection.GetConnectionProperty("TableName"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("enablepaging")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("enablepaging"))) {
                item.SetAttr("enablepaging", connection.GetConnectionProperty("enablepaging"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("sorttablecolumns")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("sorttablecolumns"))) {
                item.SetAttr("sorttablecolumns", connection.GetConnectionProperty("sorttablecolumns"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("sorttablecolumnsordinal")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("sorttablecolumnsordinal"))) {
                item.SetAttr("sorttablecolumnsordinal", connection.GetConnectionProperty("sorttablecolumnsordinal"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("includeresourcecolumns")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("includeresourcecolumns"))) {
                item.SetAttr("includeresourcecolumns", connection.GetConnectionProperty("includeresourcecolumns"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("generateschemaoptions")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("generateschemaoptions"))) {
                item.SetAttr("generateschemaoptions", connection.GetConnectionProperty("generateschemaoptions"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("ignorecontenttype")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("IgnoreContentType"))) {
                item.SetAttr("ignorecontenttype", connection.GetConnectionProperty("IgnoreContentType"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("flattenrowlimit")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("flattenrowlimit"))) {
                item.SetAttr("flattenrowlimit", connection.GetConnectionProperty("flattenrowlimit"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("accept")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("Accept"))) {
                item.SetAttr("accept", connection.GetConnectionProperty("Accept"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("acceptcontenttype")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("AcceptContentType"))) {
                item.SetAttr("acceptcontenttype", connection.GetConnectionProperty("AcceptContentType"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("encodepostdata")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("encodepostdata"))) {
                item.SetAttr("encodepostdata", connection.GetConnectionProperty("encodepostdata"));
            }

            if (StringUtil.IsNullOrEmpty(item.GetAttr("followredirects")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("FollowRedirects"))) {
                item.SetAttr("followredirects", connection.GetConnectionProperty("FollowRedirects"));
            }
        }
    }
}
