/*
 * Runs SQL-style commands against SharePoint lists: a SELECT that pages through list items, an
 * UPDATE of one item, view listing and editing, cookie sign-in, valid-term lookup for a column,
 * and reading role assignments. Most commands follow one pattern: Initialize, fill requestParams,
 * call context.Go with an operation and a result sink, then turn the collected rows into output
 * rows and call PushOutput. The command classes act as their own sink, appending each incoming row
 * to pendingBatch, which they clear before each operation. SelectCommand keeps its count of pushed
 * rows in the statement state store, so its row limit and page size hold across repeated Execute
 * calls.
 */
using EvdeFen.Sql;
using System;

namespace SharePointDataProvider
{
    /// <summary>
    /// Reads list items for a SELECT. It resolves the list and its template, builds the filter and
    /// field list, runs SelectListItemsOperation, and then reshapes each returned item into an
    /// output row whose columns follow the table's column metadata.
    /// </summary>
    internal class SelectCommand : SqlOperationBase, IOperation, IResultSink
    {
        /// <summary>
        /// Counter of rows already pushed, shared through the state store under "rowspushed";
        /// FetchRows increments it and both methods compare it against maxRows.
        /// </summary>
        internal RowCounterBase rowCounter;

        /// <summary>
        /// Prepares every request parameter, returns early when the LIMIT has already been met,
        /// then runs the list query with this object as sink and hands the collected rows to
        /// FetchRows.
        /// </summary>
        public void Execute(RequestContext context)
        {
            Initialize(context);
            SqlTable table = queryParser.GetStatement().GetTable();
            string edition = StringHelper.qd(requestParams.GetValue("edition"), "");
            string tableName = table.GetName();
            int rowsPushed;
            // The state store outlives a single Execute call, so the counter found here carries
            // the number of rows pushed by earlier pages.
            StatementStateStore stateStore = (StatementStateStore)context.GetNamedObject("statestore");
            rowCounter = stateStore.Get("rowspushed");
            if (rowCounter == null)
            {
                rowCounter = new RowCounter();
                stateStore.Set("rowspushed", rowCounter);
            }
            // Snapshot taken before any row is fetched; the early return and the page-size clamp
            // below both use this value rather than the live counter.
            rowsPushed = ((RowCounter)rowCounter).GetCount();
            requestParams.SetValue("tablename", tableName);
            bool isExternalList = false;
            try
            {
                ISchemaRecord schema = this.connection.B(table.GetCatalog(), table.GetSchema(), tableName);
                // Only a table known to the schema record gets its internal list name; otherwise
                // "list" stays empty and the table name is used as a fallback a few lines down.
                if (schema.ContainsTable(tableName))
                {
                    requestParams.SetValue("list", schema.GetExtraInfo(tableName, "internaltablename"));
                    requestParams.SetValue("query:table", schema.GetExtraInfo(tableName, "internaltablename"));
                    string baseTemplate = StringHelper.qd(schema.GetExtraInfo(tableName, "basetemplate"), "");
                    // The template changes later behaviour: Events lists expand recurrences and
                    // make FetchRows check for truncated pages, and ExternalList lists are
                    // requested with a paging marker when no continuation marker is present.
                    if (baseTemplate.Equals("Events"))
                    {
                        requestParams.SetValue("expandrecurrence", "True");
                        expandRecurrence = true;
                    }
                    else if (baseTemplate.Equals("ExternalList"))
                    {
                        isExternalList = true;
                    }
                    // Large-list handling applies only to the online editions; for example, an
                    // itemcount of "5000" sets the flag and "4949" does not. The flag is passed to
                    // both BuildViewQuery calls.
                    if ((edition.Equals("sharepointonline") || edition.Equals("online")) && StringHelper.ToInt(schema.GetExtraInfo(tableName, "itemcount"), 0) >= 4950)
                    {
                        isOnlineLargeList = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading the schema is rethrown as a "SharePoint Exception"
                // carrying the original message.
                throw ExceptionFactory.Create("SharePoint Exception", ExceptionDetails.GetMessage(ex));
            }
            if (StringHelper.IsNullOrEmpty(requestParams.GetValue("list")))
            {
                requestParams.SetValue("list", tableName);
                requestParams.SetValue("query:table", tableName);
            }
            if (!StringHelper.IsNullOrEmpty(context.GetInputValue("id")))
            {
                requestParams.SetValue("rec:id", context.GetInputValue("id"));
            }
            // maxRows stays -1, which means no limit, unless the SELECT has a LIMIT expression.
            if (queryParser != null && queryParser.GetSelect().GetLimitExpr() != null)
            {
                this.maxRows = this.queryParser.GetSelect().GetLimit();
            }
            // The continuation marker that FetchRows writes into the rows@next column is fed back
            // here as itemmarker, so the next call resumes after the last page.
            if (!StringHelper.IsNullOrEmpty(requestParams.GetValue("rows@next")))
            {
                requestParams.SetValue("itemmarker", requestParams.GetValue("rows@next"));
            }
            else if (isExternalList)
            {
                requestParams.SetValue("itemmarker", "Paged=TRUE");
            }
            // With LIMIT 10 and 10 rows already pushed by earlier calls, the method returns before
            // any request is sent.
            if (this.maxRows > -1 && rowsPushed >= this.maxRows)
            {
                return;
            }
            try
            {
                ColumnInfo[] columns = CacheWriter.O((IDataConnection)this.connection, table.GetCatalog(), table.GetSchema(), table.GetName());
                // Columns are grouped by lowercased internal name, so several display columns that
                // share one internal field land in the same pair of parallel lists: names in
                // columnNames and data source types in columnTypes. FetchRows later uses both
                // lists index by index.
                foreach (ColumnInfo column in columns)
                {
                    string internalName = StringHelper.qd(column.GetExtraInfo("internalcolumnname"), column.GetColumnName());
                    if (columnNames.ContainsKey(internalName.ToLower()))
                    {
                        ValueList names = (ValueList)columnNames.X(internalName.ToLower());
                        ValueList types = (ValueList)columnTypes.X(internalName.ToLower());
                        names.Add(column.GetColumnName());
                        types.Add(column.GetExtraInfo("other:datasourcedatatype"));
                    }
                    else
                    {
                        ValueList names = new ValueList();
                        ValueList types = new ValueList();
                        names.Add(column.GetColumnName());
                        types.Add(column.GetExtraInfo("other:datasourcedatatype"));
                        columnNames.h(internalName.ToLower(), names);
                        columnTypes.h(internalName.ToLower(), types);
                    }
                    requestParams.SetValue("internalname#", internalName);
                }
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.Create("SharePoint Exception", ExceptionDetails.GetMessage(ex));
            }
            // Lookup columns are included unless the connection property says otherwise; the flag
            // only shapes the generated view query.
            bool includeLookups = StringHelper.ToBoolean(this.connection.GetConnectionProperty("IncludeLookupColumns"), true);
            ColumnCache columnCache;
            try
            {
                // This column cache is built from the table name as resolved by the statement,
                // while the grouping loop above used the plain table name.
                columnCache = new ColumnCache(CacheWriter.O((IDataConnection)this.connection, table.GetCatalog(), table.GetSchema(), queryParser.GetStatement().GetResolvedTableName(table.GetName())));
                bool useDefaultView = true;
                string viewId = requestParams.GetValue("viewid");
                // A view id in the request turns off the default view when the filter and field
                // list are generated.
                if (!StringHelper.IsNullOrEmpty(viewId))
                {
                    useDefaultView = false;
                }
                // An explicit CAMLQuery parameter is used as the filter as-is; only without it is
                // a filter generated from the SELECT.
                if (!StringHelper.IsNullOrEmpty(requestParams.GetValue("CAMLQuery")))
                {
                    requestParams.SetValue("filter", requestParams.GetValue("CAMLQuery"));
                }
                else
                {
                    requestParams.SetValue("filter", base.fieldValues.BuildViewQuery("CAMLQuery", this.queryParser.GetSelect(), columnCache, requestParams.GetValue("edition"), useDefaultView, this.isOnlineLargeList, includeLookups));
                }
                // The SPSelectColumns input likewise overrides the generated field list.
                if (!StringHelper.IsNullOrEmpty(context.GetInputValue("SPSelectColumns")))
                {
                    requestParams.SetValue("fields", context.GetInputValue("SPSelectColumns"));
                }
                else
                {
                    requestParams.SetValue("fields", base.fieldValues.BuildViewQuery("SPSelectColumns", this.queryParser.GetSelect(), columnCache, requestParams.GetValue("edition"), useDefaultView, this.isOnlineLargeList, includeLookups));
                }
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.Create("SharePoint Exception", ExceptionDetails.GetMessage(ex));
            }
            if (!StringHelper.IsNullOrEmpty(context.GetInputValue("QueryOptions")))
            {
                requestParams.SetValue("queryoptions", context.GetInputValue("QueryOptions"));
            }
            // The requested page size is trimmed so one page cannot pass the LIMIT: pagesize 100,
            // LIMIT 250 and 200 rows already pushed give 200 + 100 > 250, so maxresults becomes
            // 50.
            if (!StringHelper.IsNullOrEmpty(this.connection.GetConnectionProperty("pagesize")))
            {
                int pageSize = StringHelper.ToInt(this.connection.GetConnectionProperty("pagesize"), -1);
                if (this.maxRows > -1 && rowsPushed + pageSize > this.maxRows)
                {
                    pageSize = this.maxRows - rowsPushed;
                }
                requestParams.SetValue("maxresults", pageSize.ToString());
            }
            // OnResultReceived appends to pendingBatch, so it is cleared first to keep rows from an
            // earlier call out of this page.
            pendingBatch.Clear();
            // The operation calls back OnResultReceived for each item before FetchRows runs, so
            // pendingBatch holds the whole page at that point.
            context.Go(new SelectListItemsOperation(), requestParams, this);
            this.FetchRows();
        }

        /// <summary>
        /// Builds a column-name-to-ordinal map, then for each collected item cleans every field
        /// value according to its data source type, copies some values into alias columns, adds the
        /// continuation marker, and pushes one output row per item until the LIMIT is met.
        /// </summary>
        public void FetchRows()
        {
            // This page size of 1000, or the connection's pagesize, is used only by the recurrence
            // truncation check below.
            int pageSize = 1000;
            bool limitReached = false;
            // When createidcolumns is off, lookupmulti values keep their raw text and the *_id
            // column types fall through without any cleanup.
            bool createIdColumns = StringHelper.ToBoolean(this.connection.GetConnectionProperty("createidcolumns"), true);
            if (!StringHelper.IsNullOrEmpty(this.connection.GetConnectionProperty("pagesize")))
            {
                pageSize = StringHelper.qT(this.connection.GetConnectionProperty("pagesize"));
            }
            ListTemplateMap columnMap = new ListTemplateMap();
            int columnIndex = 0;
            GroupEnumerator groups = columnNames.K();
            // Ordinals are handed out in the order the groups are enumerated, one per display
            // name, so shared internal fields still get one output column per display name.
            while (groups.JG())
            {
                ValueList names = (ValueList)columnNames.X(groups.Jn());
                for (int i = 0; i < names.d(); i++)
                {
                    columnMap.h(StringHelper.TrimOrEmpty((string)names.M(i)), columnIndex);
                    columnIndex++;
                }
            }
            // rows@next takes the ordinal after the last data column, and EnsureSpecialColumns
            // then appends any missing alias columns after it.
            int nextIndex = columnIndex++;
            columnMap.h("rows@next", nextIndex);
            columnMap = EnsureSpecialColumns(columnMap);
            // The loop also stops once limitReached is set. The row that sets the flag is not
            // pushed.
            for (int rowIndex = 0; rowIndex < pendingBatch.d() && !limitReached; rowIndex++)
            {
                ResultRow row = (ResultRow)pendingBatch.M(rowIndex);
                ValueList fieldNames = row.l("*");
                ValueList values = new ValueList();
                values.X(columnMap.w());
                serviceContext.mr().Jn(columnMap);
                for (int fieldIndex = 0; fieldIndex < fieldNames.d(); fieldIndex++)
                {
                    string fieldName = (string)fieldNames.F(fieldIndex);
                    // Result field names are looked up as they come against keys that were
                    // lowercased in Execute; fields with no entry are not copied.
                    if (columnNames.ContainsKey(fieldName))
                    {
                        ValueList names = (ValueList)columnNames.X(fieldName);
                        ValueList types = (ValueList)columnTypes.X(fieldName);
                        string rawValue = row.s(fieldName);
                        if (rawValue == null)
                        {
                            continue;
                        }
                        // Each display column in the group gets its own cleaned copy of the same
                        // raw value, converted according to that column's type.
                        for (int i = 0; i < types.d(); i++)
                        {
                            string columnName = (string)names.M(i);
                            string dataType = (string)types.M(i);
                            dataType = dataType.ToLower();
                            string value = rawValue;
                            // Calculated and computed values lose their type prefix, so
                            // "float;#3.5" becomes "3.5". A value that starts with "error;#" stops
                            // this loop, and the remaining columns of the group are left unset for
                            // this row.
                            if (dataType.StartsWith("calculated") || dataType.StartsWith("computed"))
                            {
                                value = value.Replace("datetime;#", "");
                                value = value.Replace("boolean;#", "");
                                value = value.Replace("float;#", "");
                                value = value.Replace("string;#", "");
                                if (value.StartsWith("error;#"))
                                {
                                    break;
                                }
                            }
                            else if ((createIdColumns && dataType.Equals("lookupmulti")) || dataType.Equals("lookup") || dataType.Equals("user") || dataType.Equals("taxonomyfieldtype"))
                            {
                                if (value.IndexOf(";#") > 0)
                                {
                                    value = StringSlicer.SubstringFrom(value, value.IndexOf(";#") + 2);
                                }
                            }
                            else if (createIdColumns && (dataType.Equals("user_id") || dataType.Equals("lookup_id") || dataType.Equals("taxonomyfieldtype_id") || dataType.Equals("lookupmulti_id")))
                            {
                                if (value.IndexOf(";#") > 0)
                                {
                                    value = StringSlicer.SubstringBetween(value, 0, value.IndexOf(";#"));
                                    if (!StringHelper.xb(value))
                                    {
                                        value = null;
                                    }
                                }
                                else
                                {
                                    value = null;
                                }
                            }
                            else if (StringHelper.EqualsIgnoreCase("file", dataType))
                            {
                                if (value.IndexOf(";#") > 0)
                                {
                                    value = StringSlicer.SubstringFrom(value, value.IndexOf(";#") + 2);
                                }
                            }
                            values.Q((int)columnMap.X(StringHelper.TrimOrEmpty(columnName)), value);
                            // Fills the alias columns (modifiedby, createdby, version, absurl,
                            // moderationstatus) from their source columns, using the value already
                            // cleaned for this column.
                            values = MapSpecialColumn(columnMap, values, columnName, value);
                        }
                    }
                }
                // The shared counter is checked before this row is counted, so with LIMIT 5 and 5
                // rows already pushed the loop stops without pushing the current row.
                if (this.maxRows > -1 && ((RowCounter)rowCounter).GetCount() >= this.maxRows)
                {
                    limitReached = true;
                    break;
                }
                if (!limitReached)
                {
                    if (!expandRecurrence)
                    {
                        // Each row carries its own itemmarker in rows@next; Execute feeds that
                        // value back as the paging marker on the next call.
                        values.Q((int)columnMap.X("rows@next"), row.s("itemmarker"));
                    }
                    else
                    {
                        // When recurrences are expanded, reaching exactly pageSize rows is treated
                        // as a possibly truncated result. With pageSize 1000 and no LIMIT, the row
                        // at index 999 throws; with LIMIT 1000 the same row passes because the
                        // limit was reached.
                        if (!((this.maxRows > 0) && ((rowIndex + 1) >= this.maxRows)) && pageSize == (rowIndex + 1))
                        {
                            throw ExceptionFactory.Create("SharePoint Exception", "There may be additional results to return that were missed by the query. Specify a higher page size to get all results.");
                        }
                    }
                }
                ((RowCounter)rowCounter).Increment();
                serviceContext.mr().JG(values);
                serviceContext.PushOutput();
            }
        }

        /// <summary>
        /// Copies selected source columns into alias columns by lowercased column name; columns not
        /// listed here leave values unchanged. author also sets the createdby output value
        /// directly.
        /// </summary>
        private ValueList MapSpecialColumn(ListTemplateMap columnMap, ValueList values, string columnName, string value)
        {
            string name = columnName.ToLower();
            if (name.Equals("editor"))
            {
                values.R((int)columnMap.X("modifiedby"), TrimLookupValue(value));
            }
            else if (name.Equals("author"))
            {
                values.R((int)columnMap.X("createdby"), TrimLookupValue(value));
                serviceContext.SetOutputValue("createdby", TrimLookupValue(value));
            }
            else if (name.Equals("_uiversionstring"))
            {
                values.R((int)columnMap.X("version"), value);
            }
            else if (name.Equals("encodedabsurl"))
            {
                values.R((int)columnMap.X("absurl"), value);
            }
            else if (name.Equals("_moderationstatus"))
            {
                // Moderation codes become labels: "0" Approved, "1" Rejected, "2" Pending; any
                // other code leaves the column unset.
                if (value.Equals("0"))
                {
                    values.R((int)columnMap.X("moderationstatus"), "Approved");
                }
                else if (value.Equals("1"))
                {
                    values.R((int)columnMap.X("moderationstatus"), "Rejected");
                }
                else if (value.Equals("2"))
                {
                    values.R((int)columnMap.X("moderationstatus"), "Pending");
                }
            }
            return values;
        }

        /// <summary>
        /// Adds an ordinal for each alias column the list does not already supply, counting on from
        /// columnMap.w() in a fixed order, so MapSpecialColumn always finds an ordinal for every
        /// alias it writes.
        /// </summary>
        private ListTemplateMap EnsureSpecialColumns(ListTemplateMap columnMap)
        {
            int index = columnMap.w();
            if (!columnMap.ContainsKey("modifiedby"))
            {
                columnMap.h("modifiedby", index++);
            }
            if (!columnMap.ContainsKey("createdby"))
            {
                columnMap.h("createdby", index++);
            }
            if (!columnMap.ContainsKey("version"))
            {
                columnMap.h("version", index++);
            }
            if (!columnMap.ContainsKey("absurl"))
            {
                columnMap.h("absurl", index++);
            }
            if (!columnMap.ContainsKey("moderationstatus"))
            {
                columnMap.h("moderationstatus", index++);
            }
            return columnMap;
        }

        public string GetCommandText()
        {
            string text = "";
            return text;
        }

        /// <summary>
        /// Result sink callback: each incoming record is unwrapped to its row and queued for
        /// FetchRows.
        /// </summary>
        public void OnResultReceived(ConnectionParameters record)
        {
            pendingBatch.Add(((ResultWrapper)(object)record).w());
        }

        /// <summary>
        /// -1 means no row limit; Execute sets it from the SELECT's LIMIT.
        /// </summary>
        private int maxRows = -1;
        /// <summary>
        /// Keyed by lowercased internal column name; each entry is a list of display column names
        /// kept parallel with the same entry in columnTypes.
        /// </summary>
        private ListTemplateMap columnNames = new ListTemplateMap();
        private ListTemplateMap columnTypes = new ListTemplateMap();
        /// <summary>
        /// Set only for lists on the Events template; it turns off rows@next output and turns on
        /// the truncation check in FetchRows.
        /// </summary>
        internal bool expandRecurrence = false;
        internal bool isOnlineLargeList = false;
    }

    /// <summary>
    /// Plain counter kept in the statement state store; it starts at zero and grows only through
    /// Increment.
    /// </summary>
    internal sealed class RowCounter : RowCounterBase
    {
        private int count;

        public RowCounter()
        {
            this.count = 0;
        }

        public int GetCount()
        {
            return this.count;
        }

        public void Increment()
        {
            this.count++;
        }

        public void Reset()
        {
        }
    }

    /// <summary>
    /// Updates one list item. The UPDATE is validated, then a batch path is tried; when no batch
    /// runs, the list and each writable column's new value are sent through UpdateItemOperation,
    /// with the item id taken from the key column's request value.
    /// </summary>
    internal class UpdateCommand : SqlOperationBase, IOperation, IResultSink
    {
        public void Execute(RequestContext context)
        {
            Initialize(context);
            SqlTable table = queryParser.GetStatement().GetTable();
            string operationName = "spsUpdate", itemId = "", tableName = table.GetName();
            bool batched;
            ConnectionParameters parameters;
            string listName;
            // A statement without a table name is rejected before any work is done.
            if (tableName == null)
            {
                throw ExceptionFactory.Create("Update", "The list must be specified.");
            }
            batched = false;
            // The validation message includes the original query text and the reason stored in
            // validationError.
            if (!ValidateStatement(queryParser.GetStatement()))
            {
                throw ExceptionFactory.Create("SharePointException", "The {0} query is invalid. Error: {1}", new string[] { queryParser.GetOriginal(), validationError });
            }
            // When the batch path handles the update, only ApplyResults runs on the collected rows
            // and the per-item request below is skipped.
            batched = ExecuteBatchOperation(operationName, this);
            if (!batched)
            {
                parameters = context.mH();
                listName = null;
                try
                {
                    TableInfo[] tables = this.connection.GetTables(table.GetCatalog(), table.GetSchema(), null);
                    // The table name is matched without regard to case; with no match listName
                    // stays null and is still passed on as "list".
                    foreach (TableInfo info in tables)
                    {
                        if (info.GetTableName().ToLower().Equals(tableName.ToLower()))
                        {
                            listName = info.GetExtraInfo("internaltablename");
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ExceptionFactory.Create("SharePoint Exception", ExceptionDetails.GetMessage(ex));
                }
                requestParams.SetValue("list", listName);
                // Columns the statement sets to null come back as comma-separated text, lowercased
                // here so the per-column check below, which also uses lowercased names, matches
                // whatever the case.
                string clearedText = this.fieldValues.GetNullColumnNames(this.queryParser.GetStatement()).ToLower();
                RowList<string> clearedColumns = StringHelper.wT(StringSlicer.O(clearedText, ","));
                try
                {
                    ColumnInfo[] columns = CacheWriter.O((IDataConnection)this.connection, table.GetCatalog(), table.GetSchema(), table.GetName());
                    requestParams.mo("name");
                    requestParams.mo("value");
                    requestParams.mo("format");
                    SqlCollection<SqlColumn> statementColumns = queryParser.GetStatement().GetColumns();
                    foreach (ColumnInfo column in columns)
                    {
                        string columnName = column.GetColumnName();
                        // Writable columns add a name/value/format entry when they are set to null
                        // (empty value) or given a value; writable columns the statement does not
                        // mention add nothing.
                        if (!column.GetIsReadonly())
                        {
                            string newValue = CacheWriter.gc(statementColumns, columnName);
                            if (clearedColumns.IndexOf(columnName.ToLower()) != -1)
                            {
                                requestParams.SetValue("name#", column.GetExtraInfo("internalcolumnname"));
                                requestParams.SetValue("value#", "");
                                requestParams.SetValue("format#", column.GetDataType().ToString());
                            }
                            else if (newValue != null)
                            {
                                requestParams.SetValue("name#", column.GetExtraInfo("internalcolumnname"));
                                requestParams.SetValue("value#", newValue);
                                requestParams.SetValue("format#", column.GetDataType().ToString());
                            }
                        }
                        else
                        {
                            // A read-only key column other than FileRef must have a value in the
                            // request parameters; that value becomes the item id, and a missing
                            // one throws.
                            if (column.GetIsKey() && !columnName.Equals("FileRef"))
                            {
                                if (requestParams.GetValue(columnName) != null)
                                {
                                    itemId = requestParams.GetValue(columnName);
                                }
                                else
                                {
                                    throw ExceptionFactory.Create("Update", "Specify the {0} column  to update data in the {1} table.", new string[] { columnName, tableName });
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ExceptionFactory.Create("SharePoint Exception", ExceptionDetails.GetMessage(ex));
                }
                requestParams.SetValue("itemid", itemId);
                context.aT(new UpdateItemOperation(), requestParams);
            }
            else
            {
                this.ApplyResults(this.pendingBatch);
            }
        }

        public string GetCommandText()
        {
            string text = "";
            return text;
        }

        public void OnResultReceived(ConnectionParameters record)
        {
            pendingBatch.Add(((ResultWrapper)(object)record).w());
        }

        /// <summary>
        /// Accepts only UPDATE statements whose SET columns are all general columns with either no
        /// value expression or an evaluatable one; on failure it stores the reason in
        /// validationError and returns false.
        /// </summary>
        private bool ValidateStatement(SqlStatement statement)
        {
            validationError = null;
            if (statement is SqlUpdateStatement)
            {
                foreach (SqlColumn column in statement.GetColumns())
                {
                    if (column is SqlGeneralColumn)
                    {
                        SqlExpression valueExpr = column.GetValueExpr();
                        if ((valueExpr != null) && (!valueExpr.IsEvaluatable()))
                        {
                            validationError = ValidationErrorText.Format(ExceptionFactory.d, "The value in set clause could not be evaluated.");
                            return false;
                        }
                    }
                    else
                    {
                        validationError = ValidationErrorText.Format(ExceptionFactory.d, "The column in set clause MUST be the general column.");
                        return false;
                    }
                }
            }
            else
            {
                validationError = ValidationErrorText.Format(ExceptionFactory.d, "The statement is not an UPDATE statement.");
                return false;
            }
            return true;
        }

        private string validationError = null;
    }

    internal class ViewCommand : SqlOperationBase, IOperation, IResultSink
    {
        /// <summary>
        /// Maps an operation name to a view operation; any name not listed throws instead of
        /// returning null.
        /// </summary>
        public static IOperation CreateViewOperation(string operationName)
        {
            IOperation operation = null;
            if (operationName.Equals("spsListViews"))
            {
                operation = new ListViewsOperation();
            }
            else if (operationName.Equals("spsAddView"))
            {
                operation = new AddViewOperation();
            }
            else if (operationName.Equals("spsUpdateView"))
            {
                operation = new UpdateViewOperation();
            }
            else if (operationName.Equals("spsDeleteView"))
            {
                operation = new DeleteViewOperation();
            }
            else
            {
                throw new DataAccessException("operation", "The operation [" + operationName + "] has not been mapped.");
            }
            return operation;
        }

        /// <summary>
        /// Requires an operationname input, maps the paging marker and an optional combined id to
        /// request parameters, runs the view operation, then copies the collected rows to output.
        /// </summary>
        public void Execute(RequestContext context)
        {
            Initialize(context);
            string operationName;
            string[] idParts;
            if (StringHelper.IsNullOrEmpty(context.GetInputValue("operationname")))
            {
                throw ExceptionFactory.Create("SharePointException", "The input, '{0}' must be specified.", "operationname");
            }
            operationName = context.GetInputValue("operationname");
            requestParams.SetValue("nextpage", requestParams.GetValue("rows@next"));
            if (!StringHelper.IsNullOrEmpty(context.GetInputValue("id")))
            {
                // The id must have exactly two parts separated by "|", list then view id, such as
                // the ids CopyViewRows emits.
                idParts = StringHelper.nw(context.GetInputValue("id"), "|");
                if (idParts.Length != 2)
                {
                    throw ExceptionFactory.Create("SharePoint Exception", "Invalid Id.");
                }
                requestParams.SetValue("list", idParts[0]);
                requestParams.SetValue("viewid", idParts[1]);
            }
            pendingBatch.Clear();
            context.Go(CreateViewOperation(operationName), requestParams, this);
            // The view limit is read only when the SELECT has a LIMIT expression that can be
            // evaluated.
            if (!(queryParser == null || queryParser.GetSelect() == null || queryParser.GetSelect().GetLimitExpr() == null || !queryParser.GetSelect().GetLimitExpr().IsEvaluatable()))
            {
                viewLimit = queryParser.GetSelect().GetLimit();
            }
            this.CopyViewRows();
        }

        /// <summary>
        /// Copies each collected view row into the output row and sets id to "list|viewid", the
        /// form that Execute accepts as its id input.
        /// </summary>
        public void CopyViewRows()
        {
            for (int rowIndex = 0; rowIndex < pendingBatch.d(); rowIndex++)
            {
                ResultRow source = (ResultRow)pendingBatch.M(rowIndex);
                ResultRow target = ((ResultWrapper)(object)this.serviceContext.mr()).w();
                target.C(source.A());
                serviceContext.SetOutputValue("id", source.s("list") + "|" + source.s("viewid"));
                serviceContext.PushOutput();
            }
        }

        public string GetCommandText()
        {
            string text = "";
            return text;
        }

        public void OnResultReceived(ConnectionParameters record)
        {
            pendingBatch.Add(((ResultWrapper)(object)record).w());
        }

        private int viewLimit = -1;
    }

    /// <summary>
    /// Signs in with a cookie through CookieSignInOperation and keeps the returned cookie and
    /// expiry in public fields for the caller.
    /// </summary>
    internal class CookieConnector : SqlOperationBase, IResultSink
    {
        public string authCookie;
        public string cookieExpires;
        private ValueList results = new ValueList();

        public void Connect(RequestContext context, ConnectionParameters parameters)
        {
            base.connection = (ConnectionInfo)context.GetNamedObject("connection");
            context.Go(new CookieSignInOperation(), parameters, this);
            try
            {
                // Only the first returned row is read; with no rows, both fields keep their
                // earlier values.
                if (results.d() > 0)
                {
                    ResultRow row = (ResultRow)results.M(0);
                    if (row.R("cookie") > 0)
                    {
                        authCookie = row.s("cookie");
                    }
                    if (row.R("expires") > 0)
                    {
                        cookieExpires = row.s("expires");
                    }
                    else
                    {
                        // Without an expiry from the server, the default is one day from now,
                        // expressed as whole minutes since the Unix epoch and stored as text.
                        long minutes = (long)TimeSpan.FromTicks(DateTime.UtcNow.AddDays(1).Ticks - new DateTime(1970, 1, 1).Ticks).TotalMinutes;
                        cookieExpires = "" + minutes;
                    }
                }
            }
            catch (Exception)
            {
                throw ExceptionFactory.Create("SharePoint Exception", "Connection set property failed.");
            }
            // Results are cleared so that a later Connect reads only its own sign-in rows.
            this.results.Clear();
        }

        public void OnResultReceived(ConnectionParameters record)
        {
            ResultRow row = ((ResultWrapper)(object)record).w();
            results.Add(row);
        }
    }

    /// <summary>
    /// Returns the valid terms for a managed-metadata column: it reads the list's fields to find
    /// the column's term store, term set and anchor, then fetches the child terms and outputs them.
    /// </summary>
    internal class TermValidator : SqlOperationBase, IOperation, IResultSink
    {
        public void Execute(RequestContext context)
        {
            Initialize(context);
            string columnName = requestParams.GetValue("columnname");
            string listName = requestParams.GetValue("list");
            string termStoreId, termSetId, anchorId;
            if (StringHelper.IsNullOrEmpty(listName) || StringHelper.IsNullOrEmpty(columnName))
            {
                throw new SqlStateException("07007", "SharePointException", ExceptionFactory.FormatMessage("Both a List and an ColumnName must be specified to return GetValidTerms."));
            }
            pendingBatch.Clear();
            context.Go(new ListItemsOperation(), requestParams, this);
            termStoreId = "";
            termSetId = "";
            anchorId = "";
            for (int rowIndex = 0; rowIndex < pendingBatch.d(); rowIndex++)
            {
                ResultRow field = (ResultRow)pendingBatch.M(rowIndex);
                // Field names are compared without regard to case; the first match supplies the
                // ids and ends the search, and empty values leave the earlier defaults in place.
                if (field.s("name").ToLower().Equals(columnName.ToLower()))
                {
                    if (!StringHelper.IsNullOrEmpty(field.s("termstoreid")))
                    {
                        termStoreId = field.s("termstoreid");
                    }
                    if (!StringHelper.IsNullOrEmpty(field.s("termsetid")))
                    {
                        termSetId = field.s("termsetid");
                    }
                    if (!StringHelper.IsNullOrEmpty(field.s("anchorid")))
                    {
                        anchorId = field.s("anchorid");
                    }
                    break;
                }
            }
            // With no term store id or term set id, the method pushes no output at all.
            if (!(StringHelper.IsNullOrEmpty(termStoreId) || StringHelper.IsNullOrEmpty(termSetId)))
            {
                requestParams.SetValue("termstoreid", termStoreId);
                requestParams.SetValue("termsetid", termSetId);
                // An anchor id containing "0000" or "0-0" is not sent as termid, so the child-term
                // query then runs without it.
                if ((anchorId.IndexOf("0000") == -1) && (anchorId.IndexOf("0-0") == -1))
                {
                    requestParams.SetValue("termid", anchorId);
                }
                requestParams.SetValue("lcid", context.GetInputValue("localeid"));
                // pendingBatch still holds the field rows from the first query, so it is cleared
                // before collecting terms.
                pendingBatch.Clear();
                context.Go(new ChildTermsOperation(), requestParams, this);
                CopyValidTerms();
            }
        }

        /// <summary>
        /// Outputs each collected term that has a non-empty id; rows without an id are skipped.
        /// </summary>
        public void CopyValidTerms()
        {
            for (int rowIndex = 0; rowIndex < pendingBatch.d(); rowIndex++)
            {
                ResultRow term = (ResultRow)pendingBatch.M(rowIndex);
                if (StringHelper.IsNullOrEmpty(term.s("id")))
                {
                    continue;
                }
                ResultRow target = ((ResultWrapper)(object)serviceContext.mr()).w();
                target.C(term.A());
                serviceContext.PushOutput();
            }
        }

        public string GetCommandText()
        {
            string text = "";
            return text;
        }

        public void OnResultReceived(ConnectionParameters record)
        {
            pendingBatch.Add(((ResultWrapper)(object)record).w());
        }
    }

    internal class RoleAssignmentReader : SqlOperationBase, IOperation
    {
        public string GetCommandText()
        {
            string text = null;
            return text;
        }

        /// <summary>
        /// For each role assignment of the named object, fetches the member and the role definition
        /// bindings, then pushes one output row with the member id, combined permission mask,
        /// user/group flags and login name.
        /// </summary>
        public void Execute(RequestContext context)
        {
            ItemCollector assignments = new ItemCollector();
            Initialize(context);
            string objectName = context.GetInputValue("ObjectName");
            if (StringHelper.IsNullOrEmpty(objectName))
            {
                throw ExceptionFactory.Create("SharePoint Exception", "The ObjectName must be specified.", new string[0]);
            }
            requestParams.SetValue("listName", objectName);
            context.Go(new RoleAssignmentsOperation(), requestParams, assignments);
            for (int index = 0; index < assignments.items.w(); index++)
            {
                ConnectionParameters assignment = assignments.items.I(index);
                // A new collector for each assignment keeps members and roles from mixing between
                // output rows.
                MemberCollector collector = new MemberCollector();
                if (StringHelper.IsNullOrEmpty(assignment.GetValue("MemberDeferred")))
                {
                    throw ExceptionFactory.Create("SharePoint Exception", "The member URI of the Role Assignment does not find.");
                }
                requestParams.SetValue("MemberDeferred", assignment.GetValue("MemberDeferred"));
                context.Go(new RoleAssignmentMemberOperation(), requestParams, collector);
                // LoadMember must run before the bindings are fetched: both callbacks land in the
                // same pending list, which must then hold exactly the one member row.
                collector.LoadMember();
                requestParams.SetValue("roledefinitionbindingsdeferred", assignment.GetValue("roledefinitionbindingsdeferred"));
                context.Go(new RoleDefinitionBindingsOperation(), requestParams, collector);
                collector.CollectRoles();
                context.SetOutputValue("MemberID", collector.member.s("id"));
                context.SetOutputValue("Mask", collector.GetPermissionMask());
                bool isUser = StringHelper.EqualsIgnoreCase(collector.member.s("type"), "sp.user");
                context.SetOutputValue("MemberIsUser", isUser.ToString());
                // MemberGlobal is always the opposite of MemberIsUser; only a member whose type is
                // "sp.user" (any case) counts as a user.
                context.SetOutputValue("MemberGlobal", (!isUser).ToString());
                context.SetOutputValue("RoleName", collector.member.s("loginname"));
                context.PushOutput();
            }
        }

        /// <summary>
        /// Keeps every raw assignment record in arrival order for the loop in Execute.
        /// </summary>
        private sealed class ItemCollector : IResultSink
        {
            public void OnResultReceived(ConnectionParameters item)
            {
                items.Add(item);
            }

            public RowList<ConnectionParameters> items = new RowList<ConnectionParameters>();
        }

        /// <summary>
        /// Collects callbacks into one pending list, which LoadMember or CollectRoles empties after
        /// each fetch.
        /// </summary>
        private sealed class MemberCollector : IResultSink
        {
            public ResultRow member;

            public void OnResultReceived(ConnectionParameters item)
            {
                pending.Add(item);
            }

            public void LoadMember()
            {
                if (pending.d() != 1)
                {
                    throw ExceptionFactory.Create("SharePoint Exception", "The member of the Role Assignment does not find.");
                }
                member = ((ResultWrapper)pending.M(0)).w();
                pending.Clear();
            }

            public void CollectRoles()
            {
                // Moves the role binding rows into roles and empties pending for any later fetch.
                foreach (object item in pending)
                {
                    roles.Add(item);
                }
                pending.Clear();
            }

            /// <summary>
            /// ORs the PermissionLow value of every collected role; roles worth 1 and 4 give "5",
            /// and no roles give "0".
            /// </summary>
            public string GetPermissionMask()
            {
                long mask = 0L;
                foreach (object item in roles)
                {
                    ConnectionParameters role = (ConnectionParameters)item;
                    mask |= StringHelper.qn(role.GetValue("PermissionLow"), 0L);
                }
                string text = "" + mask;
                return text;
            }

            private ValueList roles = new ValueList();
            private ValueList pending = new ValueList();
        }
    }
}
