/*
 * Shared base for operations that turn parsed SQL statements into SharePoint list requests, plus
 * static helpers for paths, value lists and item updates. Initialize must run first: it loads the
 * request parameters, connection, parsed query and parameter collection into the fields below and
 * copies WHERE equalities into requestParams. ExecuteBatchOperation handles INSERT, UPDATE or
 * DELETE statements that read their rows from a temporary table by sending all rows in one
 * request, with the subclass as sink. ApplyResults turns the SOAP response of that batch into
 * LastResultInfo records.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;
namespace SharePointDataProvider
{
    internal class SqlOperationBase
    {
        /// <summary>
        /// Stores the context and its objects in the fields used by every later call;
        /// ExecuteBatchOperation, ApplyResults and GetColumnMap all go through the connection field
        /// set here.
        /// </summary>
        protected internal void Initialize(RequestContext context)
        {
            serviceContext = context;
            requestParams = context.mH();
            ExceptionHelper.ql(context.mx(), requestParams, false);
            this.connection = (ConnectionInfo)context.GetNamedObject("connection");
            queryParser = (EvdeFen.Sql.SqlParser)context.GetNamedObject("query");
            queryParameters =
(EvdeFen.Sql.QueryParameterCollection)context.GetNamedObject("parameters");
            this.fieldValues = new CamlQueryBuilder();
            SharePointAuthHelper.ApplyConnectionProperties(context, requestParams, this.connection);
            // Copies equality conditions from the WHERE clause, so a statement with WHERE ID = '5'
            // leaves ID = "5" in requestParams for the single-item paths.
            AddCriteriaParameters(queryParser, requestParams);
            requestParams.SetValue("preauthenticate", "true");
        }
        /// <summary>
        /// Returns false without sending anything when the statement has no embedded SELECT, or
        /// when operationName is none of spsUpdate, spsDelete and spsInsert; the caller then takes
        /// its single-item path. Otherwise it sends every temp-table row in one request and returns
        /// true. The sink must be the class matching operationName, because it is cast to
        /// UpdateCommand, DeleteItemsOperation or InsertListItemOperation to read its
        /// continueonerror value.
        /// </summary>
        protected internal bool ExecuteBatchOperation(string operationName, IResultSink sink)
        {
            bool handled = false;
            EvdeFen.Sql.SqlQueryStatement select = null;
            string mode = "";
            if (operationName.Equals("spsUpdate"))
            {
                mode = "update";
                if (!ExceptionHelper.IsNullOrEmpty(((UpdateCommand)sink).requestParams.GetValue("continueonerror")))
                {
                    requestParams.SetValue("continueonerror", ((UpdateCommand)sink).requestParams.GetValue("continueonerror"));
                }
                select = queryParser.GetUpdate().GetSelect();
            }
            else if (operationName.Equals("spsDelete"))
            {
                mode = "delete";
                if (!ExceptionHelper.IsNullOrEmpty(((DeleteItemsOperation)sink).requestParams.GetValue("continueonerror")))
                {
                    requestParams.SetValue("continueonerror", ((DeleteItemsOperation)sink).requestParams.GetValue("continueonerror"));
                }
                select = queryParser.GetDelete().GetSelect();
            }
            else if (operationName.Equals("spsInsert"))
            {
                mode = "insert";
                if (!ExceptionHelper.IsNullOrEmpty(((InsertListItemOperation)sink).requestParams.GetValue("continueonerror")))
                {
                    requestParams.SetValue("continueonerror", ((InsertListItemOperation)sink).requestParams.GetValue("continueonerror"));
                }
                select = queryParser.GetInsert().GetSelect();
            }
            // A non-null SELECT marks a bulk statement whose rows come from the temporary table
            // named in that SELECT.
            if (select != null)
            {
                handled = true;
                // Defaults to false; when true, each row value is read under the temp-table column
                // name instead of the internal field name.
                bool useDisplayNames = ExceptionHelper.ToBoolean(this.connection.GetConnectionProperty("UseDisplayNames"), false);
                string tempTable = select.GetTableName();
                if (tempTable.Equals(""))
                {
                    throw new BatchException("Unable to determine the name of the temporary table used to perform the bulk operation!");
                }
                string tableName = queryParser.GetStatement().GetTableName();
                EvdeFen.Sql.SqlTable table = queryParser.GetStatement().GetTable();
                ListTemplateMap columnMap = this.GetColumnMap(table);
                SchemaReader reader = this.connection.WJ();
                ConnectionParameters[] rows;
                try
                {
                    rows = reader.y(tempTable);
                }
                catch (System.Exception ex)
                {
                    throw new DataAccessException("", ExceptionDetails.GetMessage(ex));
                }
                try
                {
                    // The list sent is the internal table name when the connection lists the
                    // table; otherwise the statement's table name is used unchanged.
                    ISchemaRecord tables = new ISchemaRecord(this.connection.GetTables(null, null, null));
                    if (tables.ContainsTable(tableName))
                    {
                        tableName = tables.GetExtraInfo(tableName, "internaltablename");
                    }
                }
                catch (System.Exception ex)
                {
                    throw ExceptionFactory.Create("SharePoint Exception", ExceptionDetails.GetMessage(ex));
                }
                requestParams.SetValue("List", tableName);
                requestParams.SetValue("ItemCount", string.Concat(rows.Length));
                ValueList fieldNames = new ValueList();
                // Each internal field name gets fieldname and format entries once, on its first
                // appearance, and every row adds its value under the lowercased internal name and
                // its row index. Two rows with columns Title and Status give ItemCount "2", two
                // field entries and four values.
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    ConnectionParameters row = rows[rowIndex];
                    for (int columnIndex = 0; columnIndex < row.mD("*").Length; columnIndex++)
                    {
                        string columnName = row.mD("*")[columnIndex].ToString().ToLower();
                        // GetColumnMap lowercases its keys, so this lookup ignores the case of the
                        // temp-table column; an unknown column fails the whole batch before
                        // anything is sent.
                        SqlOperationBase.ColumnEntry entry = (SqlOperationBase.ColumnEntry)columnMap.X(columnName);
                        if (entry == null)
                        {
                            throw new BatchException("The '" + columnName + "' column is not found in table.");
                        }
                        if (!fieldNames.Contains(entry.Name.ToLower()))
                        {
                            requestParams.WW("fieldname", entry.Name, fieldNames.d());
                            requestParams.WW("format", string.Concat(entry.DataType), fieldNames.d());
                            fieldNames.Add(entry.Name.ToLower());
                        }
                        string key = entry.Name.ToLower();
                        string value = row.GetValue(useDisplayNames ? columnName :
entry.Name);
                        // Values identical to NullSentinel.o, compared by reference rather than by
                        // text, are sent as an empty string.
                        if (object.ReferenceEquals(NullSentinel.o, value))
                        {
                            requestParams.WW(key, "", rowIndex);
                        }
                        else
                        {
                            requestParams.WW(key, value, rowIndex);
                        }
                    }
                }
                // Cleared before the request so the check below sees only what the sink adds
                // during it.
                pendingBatch.Clear();
                if (mode.Equals("insert"))
                {
                    ((DefinitionRegistrar)(object)serviceContext).Go(new InsertItemOperation(), requestParams, sink);
                }
                else if (mode.Equals("update"))
                {
                    // Update and delete carry the fixed itemid "placeholder"; insert sends none.
                    requestParams.SetValue("itemid", "placeholder");
                    ((DefinitionRegistrar)(object)serviceContext).Go(new UpdateItemOperation(), requestParams, sink);
                }
                else if (mode.Equals("delete"))
                {
                    requestParams.SetValue("itemid", "placeholder");
                    ((DefinitionRegistrar)(object)serviceContext).Go(new DeleteItemOperation(), requestParams, sink);
                }
                if (pendingBatch.d() == 0)
                {
                    throw new BatchException("Unable to process the batch operation!");
                }
            }
            return handled;
        }
        /// <summary>
        /// Parses the SOAP response of a batch into one record per Result element, with columns
        /// Success, ErrorStatusCode, ErrorMessage, ErrorDescription, AffectedRows and ID, written
        /// under LastResultInfo. Errors from the first call on cache are swallowed, while errors
        /// from the second call and from each per-record call are rethrown as DataAccessException.
        /// </summary>
        protected internal void ApplyResults(ValueList results)
        {
            SchemaReader cache = this.connection.WJ();
            EvdeFen.Sql.ColumnInfo[] columns = new EvdeFen.Sql.ColumnInfo[1];
            columns[0] = new EvdeFen.Sql.ColumnInfo("Id", 16, 30);
            try
            {
                cache.v("LastResultInfo");
            }
            catch (System.Exception)
            {
            }
            try
            {
                cache.A(columns);
            }
            catch (System.Exception ex)
            {
                throw new DataAccessException("", ExceptionDetails.GetMessage(ex));
            }
            string soapResponse = ((ResultRow)results.M(0)).s("soapresponse");
            // Callers such as DeleteItemsOperation pass pendingBatch itself as results, so the
            // response text must be read before this clear.
            pendingBatch.Clear();
            ListTemplateMap paths = new ListTemplateMap();
            XmlResponseParser parser = new XmlResponseParser(serviceContext);
            parser.w(true);
            paths.h("/Envelope/Body/UpdateListItemsResponse/UpdateListItemsResult/Results/Result@ID",
"methodid");
            paths.h("/Envelope/Body/UpdateListItemsResponse/UpdateListItemsResult/Results/Result/ErrorCode",
"errorcode");
            paths.h("/Envelope/Body/UpdateListItemsResponse/UpdateListItemsResult/Results/Result/ErrorText",
"errortext");
            // Each Result element becomes one item with methodid, errorcode and errortext taken
            // from the paths mapped above.
            parser.I(paths, "/Envelope/Body/UpdateListItemsResponse/UpdateListItemsResult/Results/Result", false);
            parser.O(soapResponse);
            parser.d();
            ItemList<ConnectionParameters> items = parser.R();
            ListTemplateMap columnIndexes = null;
            for (int i = 0; i < items.Hm(); i++)
            {
                ConnectionParameters item = items.am(i);
                string methodId = item.GetValue("methodid");
                string errorCode = item.GetValue("errorcode");
                // Only the exact code 0x00000000 counts as success; ErrorMessage and
                // ErrorDescription both carry the same error text.
                bool success = errorCode.Equals("0x00000000");
                string errorText = item.GetValue("errortext");
                string errorDescription = errorText;
                // The ID is the text before the first comma of the method ID, so "3,Update" gives
                // "3".
                string id = StringSlicer.SubstringBetween(methodId, 0, methodId.IndexOf(","));
                ConnectionParameters record = RecordFactory.A();
                record.Jf(true);
                ValueList values = new ValueList();
                // The column layout is built once, on the first result, and shared by every
                // record; the values below are added in the same order.
                if (columnIndexes == null)
                {
                    int index = 0;
                    columnIndexes = new ListTemplateMap();
                    columnIndexes.h("Success", index++);
                    columnIndexes.h("ErrorStatusCode", index++);
                    columnIndexes.h("ErrorMessage", index++);
                    columnIndexes.h("ErrorDescription", index++);
                    columnIndexes.h("AffectedRows", index++);
                    columnIndexes.h("ID", index++);
                }
                values.Add(string.Concat(success));
                values.Add(errorCode ?? "");
                values.Add(errorText);
                values.Add(errorDescription);
                // Each result reports exactly one affected row.
                values.Add("1");
                values.Add(id);
                record.Jn(columnIndexes);
                record.JG(values);
                try
                {
                    cache.t("LastResultInfo", record);
                }
                catch (System.Exception ex)
                {
                    throw new DataAccessException("", ExceptionDetails.GetMessage(ex));
                }
            }
        }
        /// <summary>
        /// Maps each column of table, keyed by its lowercased name, to a ColumnEntry holding its
        /// internalcolumnname extra info and data type; ExecuteBatchOperation depends on the
        /// lowercase keys. Failures are rethrown as a SharePoint Exception.
        /// </summary>
        protected internal ListTemplateMap GetColumnMap(EvdeFen.Sql.SqlTable table)
        {
            ListTemplateMap columns = new ListTemplateMap();
            string name = table.GetName();
            string catalog = table.GetCatalog();
            string schema = table.GetSchema();
            try
            {
                EvdeFen.Sql.ColumnInfo[] infos = CacheWriter.O((EvdeFen.Sql.IDataConnection)this.connection, catalog, schema, name);
                for (int i = 0; i < infos.Length; i++)
                {
                    EvdeFen.Sql.ColumnInfo info = infos[i];
                    string columnName = info.GetColumnName();
                    SqlOperationBase.ColumnEntry entry = new SqlOperationBase.ColumnEntry(info.GetExtraInfo("internalcolumnname"),
info.GetDataType());
                    columns.h(columnName.ToLower(), entry);
                }
            }
            catch (System.Exception ex)
            {
                throw ExceptionFactory.Create("SharePoint Exception", ExceptionDetails.GetMessage(ex));
            }
            return columns;
        }
        /// <summary>
        /// Cuts the value right after the first ;# separator, dropping whatever follows it; values
        /// without the separator, and null or empty values, come back unchanged.
        /// </summary>
        protected internal string TrimLookupValue(string value)
        {
            if (!ExceptionHelper.IsNullOrEmpty(value))
            {
                int index = value.IndexOf(";#");
                if (index >= 0)
                {
                    value = StringSlicer.SubstringBetween(value, 0, index + 2);
                }
            }
            return value;
        }
        /// <summary>
        /// "Sites/Team/Docs" gives "Docs"; a path without a slash is returned as is.
        /// </summary>
        protected internal static string GetLastSegment(string path)
        {
            if (path.Contains("/"))
            {
                path = StringSlicer.SubstringBetween(path, path.LastIndexOf('/') + 1, path.Length);
            }
            return path;
        }
        /// <summary>
        /// "Sites/Team/Docs" gives "Sites/Team"; null, empty or slash-free paths give "", which
        /// callers store as _subsite.
        /// </summary>
        protected internal static string GetParentPath(string path)
        {
            string parent;
            if (!(ExceptionHelper.IsNullOrEmpty(path) || !path.Contains("/")))
            {
                parent = StringSlicer.SubstringBetween(path, 0, path.LastIndexOf("/"));
            }
            else
            {
                parent = "";
            }
            return parent;
        }
        /// <summary>
        /// Runs an UpdateCommand on context for the item whose ID equals itemId, in the list named
        /// by the last segment of library. Each key of values goes in twice: as a plain parameter
        /// and as a SET column of an UPDATE ... WHERE ID statement built in the Sqlite dialect and
        /// then parsed. Any failure is rethrown as a SharePoint Exception.
        /// </summary>
        protected internal static void UpdateItem(RequestContext context, string library, ColumnMap<string, string> values, string itemId)
        {
            try
            {
                ConnectionParameters parameters = RecordFactory.A();
                string table = GetLastSegment(library);
                parameters.SetValue("operationname", "spsUpdate");
                parameters.SetValue("ID", itemId);
                parameters.SetValue("library", library);
                parameters.SetValue("table", table);
                EvdeFen.Sql.SqlBuilder builder =
EvdeFen.Sql.SqlBuilder.CreateBuilder("Sqlite");
                builder.SetStatement(new EvdeFen.Sql.SqlUpdateStatement((EvdeFen.Sql.Dialect)null));
                EvdeFen.Sql.SqlTable sqlTable = new EvdeFen.Sql.SqlTable(table);
                EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
                GroupEnumerator keys = values.X();
                while (keys.JG())
                {
                    string name = (string)keys.Jn();
                    parameters.SetValue(name, values.l(name));
                    columns.Add(new EvdeFen.Sql.SqlGeneralColumn(name,
(EvdeFen.Sql.SqlExpression)new EvdeFen.Sql.SqlValueExpression(new EvdeFen.Sql.SqlValue(EvdeFen.Sql.SqlValueType.STRING, values.l(name)))));
                }
                builder.SetTable(sqlTable);
                builder.SetColumns(columns);
                builder.SetCriteria(new EvdeFen.Sql.SqlCriteria((EvdeFen.Sql.SqlExpression)new EvdeFen.Sql.SqlGeneralColumn("ID"), EvdeFen.Sql.ComparisonType.EQUAL, (EvdeFen.Sql.SqlExpression)new EvdeFen.Sql.SqlValueExpression(new EvdeFen.Sql.SqlValue(EvdeFen.Sql.SqlValueType.STRING, itemId))));
                context.ac("query", EvdeFen.Sql.SqlParser.Parse(builder.Build()));
                ((DefinitionRegistrar)(object)context).aT(new UpdateCommand(), parameters);
            }
            catch (System.Exception ex)
            {
                throw ExceptionFactory.Create("SharePoint Exception", ExceptionDetails.GetMessage(ex));
            }
        }
        /// <summary>
        /// Null or empty input gives an empty array, and text not starting with &lt;VALUES&gt;,
        /// checked case-insensitively, gives a one-element array. Otherwise the text is parsed as
        /// XML at /Values/Value and the "_" value of each item becomes an entry. Parse errors reach
        /// the caller, where CopyDocumentOperation catches them.
        /// </summary>
        protected internal static string[] ParseValues(RequestContext context, string value)
        {
            string[] result;
            if (ExceptionHelper.IsNullOrEmpty(value))
            {
                result = new string[0];
            }
            else if (!ExceptionHelper.ToUpper(value).StartsWith("<VALUES>"))
            {
                result = new string[] { value };
            }
            else
            {
                XmlResponseParser parser = new XmlResponseParser(context);
                parser.T(value, (ListTemplateMap)null, "/Values/Value", true);
                ItemList<ConnectionParameters> items = parser.R();
                int count = items.Hm();
                string[] values = new string[count];
                for (int i = 0; i < count; i++)
                {
                    values[i] = items.am(i).GetValue("_");
                }
                result = values;
            }
            return result;
        }
        /// <summary>
        /// Adds a numeric suffix to repeated names, tracking counts in counts: the first "Title"
        /// returns "Title" and stores 1, the next returns "Title2" and stores 2, then "Title3". The
        /// entry is removed before being added again with the new count.
        /// </summary>
        protected internal static string MakeUnique(string name, ListTemplateMap counts)
        {
            string result = name;
            if (counts.ContainsKey(name))
            {
                int count = (int)counts.X(name);
                count++;
                result = string.Concat(result, count);
                counts.Remove(name);
                counts.h(name, count);
            }
            else
            {
                counts.h(name, 1);
            }
            return result;
        }
        /// <summary>
        /// Matches the name ignoring case and returns the first match's original value. It returns
        /// null when the context has no QueryParameterCollection under "parameters" or no name
        /// matches.
        /// </summary>
        protected internal static object GetParameterValue(RequestContext context, string name)
        {
            object parameters = context.GetNamedObject("parameters");
            if (parameters is EvdeFen.Sql.QueryParameterCollection)
            {
                EvdeFen.Sql.QueryParameterCollection collection = (EvdeFen.Sql.QueryParameterCollection)parameters;
                EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.QueryParameter> enumerator = collection.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        EvdeFen.Sql.QueryParameter parameter = enumerator.Current;
                        if (ExceptionHelper.EqualsIgnoreCase(parameter.GetName(), name))
                        {
                            return parameter.GetOriginalValue();
                        }
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        ((System.IDisposable)enumerator).Dispose();
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Does nothing when there is no parser or no statement.
        /// </summary>
        public static void AddCriteriaParameters(EvdeFen.Sql.SqlParser parser, ConnectionParameters parameters)
        {
            if (parser != null)
            {
                EvdeFen.Sql.SqlStatement statement = parser.GetStatement();
                if (statement != null)
                {
                    EvdeFen.Sql.SqlConditionNode criteria = statement.GetCriteria();
                    AddConditionParameters(criteria, parameters);
                }
            }
        }
        /// <summary>
        /// Walks the condition tree only through AND nodes, copying each column = literal
        /// comparison into parameters. Other operators, OR nodes and comparisons whose right side
        /// is not a literal are skipped. So WHERE ID = '5' AND Title = 'x' sets ID and Title, while
        /// WHERE ID = '5' OR ID = '6' sets nothing.
        /// </summary>
        private static void AddConditionParameters(EvdeFen.Sql.SqlConditionNode condition, ConnectionParameters parameters)
        {
            if ((object)condition is EvdeFen.Sql.SqlCriteria)
            {
                EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria)((object)condition);
                if (criteria.GetOperator() == EvdeFen.Sql.ComparisonType.EQUAL
                    && (object)criteria.GetLeft() is EvdeFen.Sql.SqlGeneralColumn
                    && (object)criteria.GetRight() is EvdeFen.Sql.SqlValueExpression)
                {
                    EvdeFen.Sql.SqlGeneralColumn column = (EvdeFen.Sql.SqlGeneralColumn)((object)criteria.GetLeft());
                    EvdeFen.Sql.SqlValueExpression valueExpression = (EvdeFen.Sql.SqlValueExpression)((object)criteria.GetRight());
                    string value = valueExpression.Evaluate().GetValueAsString("");
                    parameters.SetValue(column.GetColumnName(), value);
                }
            }
            else if ((object)condition is EvdeFen.Sql.SqlCondition)
            {
                EvdeFen.Sql.SqlCondition logical = (EvdeFen.Sql.SqlCondition)((object)condition);
                if (logical.GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.And)
                {
                    if ((object)logical.GetLeft() is EvdeFen.Sql.SqlConditionNode)
                    {
                        AddConditionParameters((EvdeFen.Sql.SqlConditionNode)((object)logical.GetLeft()), parameters);
                    }
                    if ((object)logical.GetRight() is EvdeFen.Sql.SqlConditionNode)
                    {
                        AddConditionParameters((EvdeFen.Sql.SqlConditionNode)((object)logical.GetRight()), parameters);
                    }
                }
            }
        }
        /// <summary>
        /// Filled by the sink's OnResultReceived during a batch request, as DeleteItemsOperation
        /// does; ApplyResults reads the response from it.
        /// </summary>
        protected internal ValueList pendingBatch = new ValueList();
        protected internal RequestContext serviceContext = null;
        /// <summary>
        /// Built in Initialize, extended with criteria values and batch fields, and sent with each
        /// list request.
        /// </summary>
        protected internal ConnectionParameters requestParams = null;
        protected internal ConnectionInfo connection = null;
        protected internal EvdeFen.Sql.SqlParser queryParser = null;
        protected internal EvdeFen.Sql.QueryParameterCollection queryParameters = null;
        protected internal CamlQueryBuilder fieldValues;
        /// <summary>
        /// Internal name and data type of one column, as stored in the map built by GetColumnMap.
        /// </summary>
        internal sealed class ColumnEntry
        {
            public string Name;
            public int DataType;
            public ColumnEntry(string name, int dataType)
            {
                this.Name = name;
                DataType = dataType;
            }
        }
    }
}
