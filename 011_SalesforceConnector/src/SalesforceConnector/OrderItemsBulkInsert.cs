/*
 * Creates Salesforce orders with their order items through the REST commerce sale order endpoint,
 * either for one INSERT or for an INSERT ... SELECT that reads rows from a source table. Execute
 * turns the input into insert statements and groups them by OrderId or OrderExternalId. For each
 * group it builds one JSON body, with order-level columns under order[0] and the rest under
 * OrderItems records, and sends it through TransmitPayloadRest. Response records reach
 * RecordResult through the handler, failed groups get error rows, and both are collected in
 * mergedRows. _executionOrder and _resultIndex tie every collected row back to its input position
 * so bulk results can be sorted into input order.
 */
using System;
using System.Collections;

using EvdeFen.Sql;

namespace SalesforceConnector
{
    internal class OrderItemsBulkInsert
        : SalesforceStatementProcessor
          , ICommand
          , IJsonResponseHandler
    {
        /// <summary>
        /// Next entry of _executionOrder to assign. RecordResult and the error rows both advance
        /// it, so it must stay in step with the order in which statements were queued.
        /// </summary>
        private int _resultIndex = 0;
        /// <summary>
        /// Grouping key of the group being sent; it may hold an OrderId value, an OrderExternalId
        /// value or the default 1.
        /// </summary>
        private string _orderExternalId = "";
        private readonly ObjectList<DataRow2> mergedRows = new ObjectList<DataRow2>();
        /// <summary>
        /// 1-based input positions, appended in the order statements are sent; this differs from
        /// input order when groups interleave.
        /// </summary>
        private readonly ItemList<int> _executionOrder = new ItemList<int>();

        public void Execute(CommandContext sqlCommand)
        {
            Initialize(sqlCommand);

            // ApiVersion defaults to 50.0. Everything in ServerUrl from /services/ onward is
            // replaced, so a URL ending in /services/Soap/u/50.0 becomes one ending in
            // /services/data/v50.0/commerce/sale/order.
            string apiVersion = StringUtil.Coalesce(Connection.GetConnectionProperty("ApiVersion"), "50.0");
            string url = StringUtil.RegexReplace(RequestParams.GetValue("ServerUrl"),
                "/services/.*", "/services/data/v" + apiVersion + "/commerce/sale/order");
            EvdeFen.Sql.SqlStatement stmt = ParsedStatement.GetStatement();

            string transMethodName = stmt.GetTableName();
            TableMetadata schemaCols = ConnectionStringParser2.GetTableInformation(Connection, transMethodName);

            // Bulk mode comes from the statement itself. It decides how inserts are produced,
            // whether a grouping key is required, and whether failures become rows or exceptions.
            bool useBulkOrder = ConnectionStringParser2.IsBulkStatement(ParsedStatement.GetStatement());

            ItemList<SqlStatement> inserts = CreateSQLInserts(ParsedStatement, useBulkOrder);
            NameDictionary<string, ItemList<SqlStatement>> inputRowList = new NameDictionary<string, ItemList<SqlStatement>>();
            ObjectList<string> distinctOrdersList = new ObjectList<string>();
            NameDictionary<SqlStatement, int> rowSqlDic = new NameDictionary<SqlStatement, int>();

            // Example: input rows A for order X, B for Y and C for X get positions 1, 2 and 3 and
            // form groups X [A, C] and Y [B]. distinctOrdersList keeps the first-seen order X, Y,
            // so _executionOrder becomes 1, 3, 2, and sorting later restores 1, 2, 3.
            int count = 1;
            // group the statements by order
            using (GenericEnumerator<SqlStatement> statements = inserts.Iterate())
            {
                while (statements.MoveNext())
                {
                    SqlStatement stmtt = statements.Current;

                    // need to determine something to key off of as each Order will have to have its own strained statement
                    string orderContainer = StringUtil.Coalesce(ConnectionStringParser2.GetColumnValue(stmtt.GetColumns(), "OrderId"),
                        ConnectionStringParser2.GetColumnValue(stmtt.GetColumns(), "OrderExternalId"));
                    // A bulk row without either key cannot be assigned to an order and aborts the
                    // whole command before anything is sent; a single insert without one falls
                    // into group 1.
                    if (useBulkOrder)
                    {
                        if (StringUtil.IsNullOrEmpty(orderContainer))
                        {
                            throw ErrorFactory2.CreateException("", "One of OrderId or OrderExternalId must be specified when executing BULK INSERT statements. It is used to group order items.", new object[0]);
                        }
                    }
                    else
                    {
                        if (StringUtil.IsNullOrEmpty(orderContainer))
                        {
                            orderContainer = "1";
                        }
                    }

                    if (!inputRowList.ContainsKey(orderContainer))
                    {
                        distinctOrdersList.Add(orderContainer);
                    }

                    // check and see if there is already an entry for this order
                    ItemList<SqlStatement> rowEntryList = inputRowList.Get(orderContainer);

                    if (rowEntryList == null)
                    {
                        rowEntryList = new ItemList<SqlStatement>();
                    }

                    rowEntryList.Add(stmtt);
                    inputRowList.Set(orderContainer, rowEntryList);
                    rowSqlDic.Set(stmtt, count++);
                }
            }

            // Each group is sent as its own request, in first-seen order.
            foreach (string orderContainer in distinctOrdersList)
            {
                _orderExternalId = orderContainer;
                JsonBodyBuilder sb = new JsonBodyBuilder();

                ItemList<SqlStatement> statementList = inputRowList.Get(orderContainer);

                // p is the item's position within this group, so record indexes restart at 0 for
                // every order.
                for (int p = 0; p < statementList.Count; p++)
                {
                    SqlStatement statement = statementList.Get(p);

                    // remember the execution order of the request
                    _executionOrder.Add(rowSqlDic.Get(statement));

                    SqlCollection<SqlColumn> columns = statement.GetColumns();

                    foreach (SqlColumn column in columns)
                    {
                        string name = column.GetColumnName();

                        // need to see what this column is in the schema to have access to extra info
                        ColumnInfo cInfo = ConnectionStringParser2.GetColumnInfo(name, schemaCols);

                        // bad columns
                        if (StringUtil.EqualsIgnoreCase(name, "ExternalIdColumn") || StringUtil.EqualsIgnoreCase(name, "OrderId") || StringUtil.EqualsIgnoreCase(name, "OrderExternalId")
                            || cInfo.GetIsReadonly() || !StringUtil.GetBoolean(cInfo.GetExtraInfo("other:IsCreateable"), true))
                        {
                            continue;
                        }

                        // Order-level columns are written under their other:internalName to the
                        // single order object; all other columns go to item p of OrderItems.
                        bool isOrderColumn = StringUtil.GetBoolean(cInfo.GetExtraInfo("isOrderColumn"), false);
                        name = isOrderColumn ? cInfo.GetExtraInfo("other:internalName") : name;

                        // write value
                        string tempVal = null;
                        // A null value becomes an empty string and an evaluatable expression
                        // becomes its string value; anything else leaves tempVal null. Only
                        // non-empty values are formatted, with HH:mm as the time format.
                        if (column.IsValueNull())
                        {
                            tempVal = "";
                        }
                        else if (column.GetValueExpr() != null && column.GetValueExpr().IsEvaluatable())
                        {
                            tempVal = column.GetValueExpr().Evaluate().GetValueAsString("");
                        }

                        if (!StringUtil.IsNullOrEmpty(tempVal))
                        {
                            tempVal = FormatValueForBulk(cInfo, tempVal, "HH:mm", null);
                        }

                        if (isOrderColumn)
                        {
                            // json/order
                            sb.Add("/json/order[0]/attributes/type", "Order", DataTypeMap<RequestDataType>.InsertUpdate);
                            sb.Add("/json/order[0]/" + name, tempVal, ConnectionStringParser2.GetDataType(cInfo.GetDataType(), DataTypeMap<RequestDataType>.InsertUpdate));
                        }
                        else
                        {
                            // json/order[i]/orderitems
                            sb.Add("/json/order[0]/OrderItems/records[" + p + "]/attributes/type", "OrderItem", DataTypeMap<RequestDataType>.InsertUpdate);
                            sb.Add("/json/order[0]/OrderItems/records[" + p + "]/" + name, tempVal, ConnectionStringParser2.GetDataType(cInfo.GetDataType(), DataTypeMap<RequestDataType>.InsertUpdate));
                        }
                    }
                }

                TransmitPayloadRest(sqlCommand, useBulkOrder, statementList.Count, url, sb.ToString());
            }

            // Bulk results are sorted by ExecutionOrder and returned with OrderId and
            // OrderExternalId columns. A single insert writes one affected row and the Id of the
            // first collected row.
            if (useBulkOrder)
            {
                // we need to sort the returned rows
                SortRows();

                ColumnInfo[] newSchemaCols = new ColumnInfo[2] { new ColumnInfo("OrderId", 16, 255)
                    , new ColumnInfo("OrderExternalId", 16, 255) };

                ConnectionStringParser2.ReturnRows(newSchemaCols, ((IAuditContext)Connection).GetCatalog(), mergedRows);
            }
            else
            {
                ResultHelper.WriteAffectedRows(sqlCommand, 1);
                sqlCommand.AddColumn("Id", mergedRows.Get(0).GetValue("Id"));
                sqlCommand.EndRow();
            }
        }

        // we want to return the order they were specified, so this is a custom function
        void IJsonResponseHandler.OnJsonRecord(CommandContext context) { RecordResult(context); }
        /// <summary>
        /// Called for each record the response handler reports, and each call takes the next
        /// execution-order entry. Pairing rows with inputs therefore relies on records being
        /// reported in the order the group's statements were queued.
        /// </summary>
        public void RecordResult(CommandContext context)
        {
            DataRow2 resultPropertiesObject = context.GetCurrentRow();
            DataRow2 resultRow = context.CreateRow();
            resultRow.SetValue("Success", "true");
            resultRow.SetValue("ExecutionOrder", StringUtil.ToText(_executionOrder.Get(_resultIndex++)));
            resultRow.SetValue("Id", resultPropertiesObject.GetValue("Id"));
            resultRow.SetValue("OrderId", resultPropertiesObject.GetValue("OrderId"));
            resultRow.SetValue("OrderExternalId", _orderExternalId);

            mergedRows.Add(resultRow);
        }

        public string GetDefaultText()
        {
            string commandText = null;
            return commandText;
        }

        /// <summary>
        /// Sends one group's JSON body with the session id as a bearer token. Records under
        /// /json/records and their nested OrderItems records are read, with the order's Id mapped
        /// to OrderId and each item's Id to Id.
        /// </summary>
        private void TransmitPayloadRest(CommandContext sqlCommand, bool useBulkOrder, int rowCount, string url, string restPayload)
        {
            HttpRequest request = new HttpRequest(RequestParams);
            request.SetUrl(url);
            request.SetAuthorization("Bearer " + RequestParams.GetValue("SessionId"));
            request.SetContentType("application/json");
            request.SetAccept("application/json");

            NameDictionary<string, string[]> errorPaths = new NameDictionary<string, string[]>();
            errorPaths.Set("errorcodepath", new string[] { "/json/errorCode" });
            errorPaths.Set("errormessagepath", new string[] { "/json/message" });
            ErrorPathMap errorMap = new ErrorPathMap(errorPaths);

            BatchRequestBuilder communications = new BatchRequestBuilder(sqlCommand);
            ItemList<string> recordPaths = new ItemList<string>();
            recordPaths.Add("/json/records");
            recordPaths.Add("/json/records/OrderItems/records");
            ColumnMap columnMap = new ColumnMap();
            columnMap.Add("/json/records/Id", "OrderId");
            columnMap.Add("/json/records/OrderItems/records/Id", "Id");
            communications.SetColumnMap(columnMap);
            communications.SetRecordPaths(recordPaths);
            communications.SetHandler(this);
            communications.SetErrorMap(errorMap);

            ApiException state = null;
            try
            {
                // set the stuff to transmit
                HttpRequestExecutor executor = new HttpRequestExecutor(request, communications);
                executor.SetBody(restPayload);
                executor.Execute();
            }
            catch (ApiException e)
            {
                state = e;
            }
            // if we don't have an exception at this point save it and check for a batched operation error
            state = errorMap.GetError() != null ? errorMap.GetError() : state;

            // An error found in the response body through the errorCode and message paths replaces
            // any caught exception. In bulk mode, every row of the failed group gets a failure row
            // with the same message and its own execution order, and later groups still run;
            // otherwise the error is thrown.
            if (state != null)
            {
                if (useBulkOrder)
                {
                    string resultMessage = StringUtil.GetErrorMessage(state);
                    for (int i = 0; i < rowCount; i++)
                    {
                        DataRow2 results = sqlCommand.CreateRow();

                        results.SetValue("Success", "false");
                        results.SetValue("ErrorMessage", resultMessage);
                        results.SetValue("ExecutionOrder", StringUtil.ToText(_executionOrder.Get(_resultIndex++)));
                        results.SetValue("OrderExternalId", _orderExternalId);

                        mergedRows.Add(results);
                    }
                }
                else
                {
                    throw state;
                }
            }
        }

        private ItemList<SqlStatement> CreateSQLInserts(SqlParser parser, bool useBulkOrder)
        {
            ItemList<SqlStatement> inserts = new ItemList<SqlStatement>();
            // Bulk inserts are read from the source table; otherwise the parsed statement is used
            // as it is.
            if (useBulkOrder)
            {
                inserts = CreateBulkInserts(parser);
            }
            else
            {
                inserts.Add(parser.GetStatement());
            }
            return inserts;
        }

        /// <summary>
        /// Reads every row of the SELECT's source table and builds one insert per row, including
        /// only columns whose source value is not null. An empty source table name gives no
        /// inserts, and a failure while opening the table is rethrown as ConnectorException with
        /// its message.
        /// </summary>
        private ItemList<SqlStatement> CreateBulkInserts(SqlParser parser)
        {
            ItemList<SqlStatement> inserts = new ItemList<SqlStatement>();
            SqlStatement select = parser.GetInsert().GetSelect();
            string sourceTableName = select.GetTableName();

            SalesforceTable sourceTable;
            try
            {
                sourceTable = StringUtil.IsNullOrEmpty(sourceTableName) ? null : ((IAuditContext)Connection).GetCatalog().OpenTable(new SqlTable(sourceTableName));
            }
            catch (Exception ex)
            {
                throw new ConnectorException(ExceptionMessages.GetMessage(ex));
            }

            if (sourceTable != null)
            {
                ColumnMapping mapping = new ColumnMapping(sourceTable, parser, Connection);
                while (sourceTable.Read())
                {
                    ItemList<ColumnInfo> columns = new ItemList<ColumnInfo>();
                    ItemList<string> values = new ItemList<string>();
                    for (int i = 0; i < mapping.SourceColumns.Length; i++)
                    {
                        int index = sourceTable.GetColumnIndex(mapping.SourceColumns[i]);
                        if (sourceTable.IsNotNull(index))
                        {
                            columns.Add(mapping.TargetColumns[i]);
                            values.Add(sourceTable.GetString(index));
                        }
                    }
                    inserts.Add(BuildInsertStatement(columns, values));
                }
            }
            return inserts;
        }

        /// <summary>
        /// Rebuilds a parseable INSERT INTO OrderItemsREST statement so bulk rows pass through the
        /// same grouping code as a single insert. Every value is quoted as a string literal with
        /// single quotes doubled, so O'Brien becomes 'O''Brien'.
        /// </summary>
        private SqlStatement BuildInsertStatement(ItemList<ColumnInfo> columns, ItemList<string> values)
        {
            TextBuilder sql = new TextBuilder("INSERT INTO OrderItemsREST (");
            for (int i = 0; i < columns.Count; i++)
            {
                if (i != 0)
                {
                    sql.Append(",");
                }
                sql.Append(columns.Get(i).GetColumnName());
            }
            sql.Append(") VALUES(");
            for (int i = 0; i < values.Count; i++)
            {
                if (i != 0)
                {
                    sql.Append(",");
                }
                string value = values.Get(i);
                sql.Append("'").Append(value == null ? value : value.Replace("'", "''")).Append("'");
            }
            sql.Append(")");
            return SqlParser.Parse(sql.ToString()).GetStatement();
        }

        /// <summary>
        /// Sorts mergedRows in place by numeric ExecutionOrder, ascending.
        /// </summary>
        private void SortRows()
        {
            IComparer comparer = new ExecutionOrderComparer();
            mergedRows.Sort(comparer);
        }

        private sealed class ExecutionOrderComparer : IComparer
        {
            /// <summary>
            /// Positions are small positive counts, so the subtraction gives the correct ordering
            /// sign.
            /// </summary>
            public int Compare(object x, object y)
            {
                try
                {
                    int first = int.Parse(((DataRow2)x).GetValue("ExecutionOrder"));
                    int second = int.Parse(((DataRow2)y).GetValue("ExecutionOrder"));
                    return first - second;
                }
                catch (ApiException)
                {
                    return 0;
                }
            }
        }
    }
}
