/*
 * Inserts or upserts one row into a Salesforce object described by an INSERT statement. Rows for
 * OrderItemsRest go to OrderItemsBulkInsert instead. For everything else the command picks insert
 * or upsert from pseudo-columns, then lets the Bulk API or batch DML path take the statement. Only
 * when neither path reports handling it does Execute build new: and null: parameters for each
 * createable column and send a single salesforceAddRow or salesforceUpsertRow operation. Response
 * records are gathered in ResultRows through AddResultRow and turned into an affected-row result
 * afterwards.
 */
using System;

using EvdeFen.Sql;

namespace SalesforceConnector
{
    internal class InsertRowCommand
        : SalesforceStatementProcessor
          , ICommand
          , IExecutionContext
    {
        public void Execute(CommandContext sqlCommand)
        {
            Initialize(sqlCommand);

            string transMethod = "salesforceAddRow";
            EvdeFen.Sql.SqlStatement stmt = ParsedStatement.GetStatement();
            EvdeFen.Sql.SqlTable table = stmt.GetTable();
            string tableSchemaName = table.GetName();

            // order items are inserted through the REST API
            bool useRestApi = StringUtil.EqualsIgnoreCase(tableSchemaName, "OrderItemsRest");
            if (useRestApi)
            {
                sqlCommand.ExecuteCommand(new OrderItemsBulkInsert(), RequestParams);
                return;
            }

            // setup

            string updateIdColumn = null;

            RequestParams.SetValue("objectname", ResolveTableName(StripCustomSuffix, Connection, table.GetName()));

            bool isUpsert = false;
            NameDictionary<string, string> rowColumnValues = GetColumnValues(stmt);
            // externalidcolumn and polymorphicfieldtype are pseudo-columns read from the
            // statement's values. An external id column without a polymorphic type makes this an
            // upsert on that column; otherwise auto-upsert falls back to id.
            updateIdColumn = rowColumnValues.Get("externalidcolumn");
            string polymorphicFieldType = rowColumnValues.Get("polymorphicfieldtype");

            if (!StringUtil.IsNullOrEmpty(updateIdColumn) && StringUtil.IsNullOrEmpty(polymorphicFieldType))
            {
                RequestParams.SetValue("externalidcolumn", updateIdColumn);
                transMethod = "salesforceUpsertRow";
                isUpsert = true;
            }
            else
            {
                if (BulkStatement.IsAutoUpsert())
                {
                    updateIdColumn = "id";
                    RequestParams.SetValue("externalidcolumn", updateIdColumn);
                    transMethod = "salesforceUpsertRow";
                    isUpsert = true;
                }
            }

            // get the batch setup

            bool useBulkApi = false;
            bool hasBatch = false;

            // The usebulkapi property, false by default, selects the Bulk API path; otherwise
            // ExecuteDml decides whether the statement runs as a batch. Each returns true when it
            // has handled the statement.
            bool useBulkApiV2 = StringUtil.GetBoolean(Connection.GetConnectionProperty("usebulkapi"), false);
            if (useBulkApiV2)
            {
                useBulkApi = ExecuteBulkStatement(this);
            }
            else
            {
                hasBatch = ExecuteDml(transMethod, this);
            }

            // transmit

            if (!useBulkApi && !hasBatch)
            {
                // set the columns with values
                ColumnInfo[] columns = GetColumnInfos(tableSchemaName);
                for (int i = 0; i < columns.Length; i++)
                {
                    ColumnInfo column = columns[i];
                    string columnName = column.GetColumnName();
                    string lowerColumnName = columnName.ToLower();

                    // A column counts as read-only if it is flagged so or if its iscreateable info
                    // is false; missing info counts as createable.
                    bool isReadOnly = column.GetIsReadonly() || !StringUtil.GetBoolean(column.GetExtraInfo("iscreateable"), true);

                    if (lowerColumnName.Equals("externalidcolumn") || isReadOnly)
                    {
                        // The external id pseudo-column and read-only columns are skipped, except
                        // for the key column of an upsert. When isUpsert is false the check
                        // short-circuits, so a null updateIdColumn is never lowercased.
                        if (isUpsert == false || lowerColumnName.Equals(updateIdColumn.ToLower()) == false)
                            continue;
                    }

                    string value = rowColumnValues.Get(lowerColumnName);
                    // A null value means the statement does not name the column, so nothing is
                    // sent for it; an empty string is kept and sent.
                    if (value != null)
                    {
                        columnName = ResolveFieldName(StripCustomSuffix, column, columnName);
                        if (!StringUtil.IsNullOrEmpty(value))
                        {
                            value = FormatTimeValue(column, value, null);
                        }

                        RequestParams.SetValue("new:" + columnName, value);
                        // For an upsert, an empty value also sets a matching null: parameter for
                        // the field.
                        if (isUpsert && value != null && value.Equals(""))
                        {
                            RequestParams.SetValue("null:" + columnName, "true");
                        }
                    }
                }

                StoreInsertedKeys();
                StorePolymorphicFields();

                RequestParams.SetValue("connectionobject", GetConnectionObjectName());

                // Cleared so that only this request's responses reach ReturnRowCount.
                ResultRows.Clear();
                ((IRequestExecutor)sqlCommand).Execute(CreateOperation(transMethod), RequestParams, this);
            }
            if (hasBatch)
            {
                ProcessBulkResults(ResultRows, transMethod);
            }
            else
            {
                ReturnRowCount(ResultRows);
            }
        }

        public string GetDefaultText()
        {
            string commandText = null;
            return commandText;
        }

        #region  Mapped Methods

        void IExecutionContext.OnRecord(DataRow2 row) { AddResultRow(row); }
        public void AddResultRow(DataRow2 transmissionResultRow)
        {
            IResponseRecord resultRow = ((IResponseWrapper)transmissionResultRow).GetRecord();
            ResultRows.Add(resultRow);
        }

        private void ReturnRowCount(IRecordList resultPropertiesList)
        {
            if (resultPropertiesList.Count > 0)
            {
                IResponseRecord row = (IResponseRecord)resultPropertiesList.Get(0);
                if (StringUtil.GetBoolean(row.GetText("success"), false))
                {
                    ExecutionContext.AddColumn("@affectedrows", "1");
                    ExecutionContext.EndRow();
                    ExecutionContext.AddColumn("id", row.GetText("id"));
                    ExecutionContext.EndRow();
                }
                else
                {
                    ExecutionContext.AddColumn("@affectedrows", "0");
                    ExecutionContext.EndRow();
                }
            }
        }

        #endregion
    }
}
