namespace SharePointDataProvider
{
    using System;
    using System.Globalization;
    using EvdeFen.Sql;

    /// <summary>
    /// Builds an insert request for one list item from the parsed statement and hands it to the
    /// insert operation, unless the batch path has already produced results.
    /// </summary>
    class InsertListItemOperation : SqlOperationBase, IOperation, IResultSink
    {
        public void Execute(RequestContext requestData)
        {
            Initialize(requestData);
            string dispatcherQueryOperation = "spsInsert";
            string itemId = requestData.GetInputValue("id");

            string dataRequestTableName = queryParser.GetStatement().GetTable().GetName();
            if (dataRequestTableName == null) { throw ExceptionFactory.Create("Insert", "The list in which the item is to be inserted must be specified."); }
            bool mustRethrow = false;

            // When the batch path handles the statement, its rows land in pendingBatch through
            // OnResultReceived and are applied instead of building a single insert.
            mustRethrow = ExecuteBatchOperation(dispatcherQueryOperation, this);
            if (!mustRethrow)
            {
                // Check the table in which the insert is to be performed
                string listname = null;
                try
                {
                    ISchemaRecord tablesInfo = new ISchemaRecord(base.connection.GetTables(null, null, null));
                    // If the table is not in the schema, listname stays null and the request is
                    // sent with a null list.
                    if (tablesInfo.ContainsTable(dataRequestTableName)) { listname = tablesInfo.GetExtraInfo(dataRequestTableName, "internaltablename"); }
                }
                catch (System.Exception exp)
                {
                    throw ExceptionFactory.Create("SharePoint Exception", ExceptionDetails.GetMessage(exp));
                }
                // Build the SPS request.
                requestParams.SetValue("id", itemId);
                requestParams.SetValue("list", listname);
                try
                {
                    // Add a place-holder for the columns and the column values
                    requestParams.mo("name");
                    requestParams.mo("value");
                    requestParams.mo("format");

                    // Retrieve the list of all columns present in the table along with the type information
                    EvdeFen.Sql.ColumnInfo[] columnInfoList = CacheWriter.B(base.connection, dataRequestTableName);

                    // Retrieve the list of columns and column values specified in the query
                    EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columnList = queryParser.GetStatement().GetColumns();

                    // The loop walks the table's columns rather than the statement's, so the
                    // triples follow schema order and statement columns that match no schema
                    // column are dropped.
                    foreach (EvdeFen.Sql.ColumnInfo columnInfo in columnInfoList)
                    {
                        string currentColumnName = columnInfo.GetColumnName();
                        string valueString = null;
                        // Loop through the specified column values 
                        foreach (EvdeFen.Sql.SqlColumn currentColumnObject in columnList)
                        {
                            // Names are matched with StringHelper.EqualsIgnoreCase, and the first matching
                            // general column that has a value expression wins.
                            if (currentColumnObject is EvdeFen.Sql.SqlGeneralColumn
                                && StringHelper.EqualsIgnoreCase(currentColumnName, currentColumnObject.GetColumnName())
                                && currentColumnObject.GetValueExpr() != null)
                            {
                                if (currentColumnObject.IsValueNull())
                                {
                                    // An explicit SQL NULL is sent as an empty string, which is
                                    // different from a column the statement never mentions.
                                    valueString = "";
                                }
                                else
                                {
                                    // The invariant culture keeps numbers and dates in the same
                                    // text form whatever the server's locale is.
                                    valueString = currentColumnObject.GetValueExpr().Evaluate().GetValueAsString("", System.Globalization.CultureInfo.InvariantCulture);
                                }
                                break;
                            }
                        }
                        // Columns left out of the statement keep valueString as null and are
                        // skipped, and read-only columns are never sent even when a value was
                        // given.
                        if (!columnInfo.GetIsReadonly() && valueString != null)
                        {
                            requestParams.SetValue("name#", columnInfo.GetExtraInfo("internalcolumnname"));
                            requestParams.SetValue("value#", valueString);
                            // The data type is sent as its string form so the service can
                            // interpret the value text.
                            requestParams.SetValue("format#", "" + columnInfo.GetDataType());
                        }
                    }
                }
                catch (System.Exception exp)
                {
                    throw ExceptionFactory.Create("SharePoint Exception", ExceptionDetails.GetMessage(exp));
                }
                ((DefinitionRegistrar)requestData).aT(new InsertItemOperation(), requestParams);
            }
            else
            {
                ApplyResults(pendingBatch);
            }
        }

        public string GetSourceName()
        {
            string sourceName = "";
            return sourceName;
        }
        public void OnResultReceived(ConnectionParameters r)
        {
            ResultRow rowContent = ((ResultWrapper)r).w();
            pendingBatch.Add(rowContent);
        }
    }
}
