/*
 * Turns an ALTER TABLE statement into Salesforce Metadata API SOAP calls that add, update or
 * delete custom fields on the resolved object. Execute rejects any other statement type. It then
 * either splits a column list longer than ten into chunks and runs a fresh AlterTableCommand for
 * each chunk through ExecutionContext, or builds one create, update or delete body for the whole
 * list. The body and method name reach the request executor in RequestParams, which the chunked
 * path hands on to the nested commands. Result rows from these calls are discarded.
 */
using System;

using EvdeFen.Sql;

namespace SalesforceConnector
{
    internal class AlterTableCommand
        : SalesforceStatementProcessor
          , ICommand
          , IExecutionContext
    {
        #region Core methods

        public void Execute(CommandContext sqlCommand)
        {
            Initialize(sqlCommand);

            if (ParsedStatement.GetStatementType() != StatementType.ALTERTABLE)
            {
                throw ErrorFactory2.CreateException("300", "Only Tables can be used as DDL targets.", new object[0]);
            }

            TextBuilder soapSerialization = new TextBuilder();
            SqlStatement alterTableStatement = ParsedStatement.GetStatement();
            string tableName = alterTableStatement.GetTableName();
            // The object name is lowercased once here and prefixes every field full name built
            // below, in the form object.field.
            string objectName = ResolveTableName(StripCustomSuffix, Connection, tableName).ToLower();

            SqlCollection<SqlColumnDefinition> newColumnDefinitions = BulkStatement.GetColumnsToProcess();
            // Lists of ten or fewer go out in one request; longer ones are split. With 23 columns,
            // the gathered chunk is sent when i reaches 10 and again at 20, so chunks of 10 and 10
            // go out inside the loop and the last 3 go out after it.
            if (newColumnDefinitions.Size() > 10)
            {
                SqlCollection<SqlColumnDefinition> partsOfColumns = new SqlCollection<SqlColumnDefinition>();
                for (int i = 0; i < newColumnDefinitions.Size(); i++)
                {
                    if (i % 10 == 0 && i > 0)
                    {
                        ExecuteAlterOnTablePieceMeal(alterTableStatement, partsOfColumns);
                        partsOfColumns = new SqlCollection<SqlColumnDefinition>();
                    }

                    partsOfColumns.Add(newColumnDefinitions.Get(i));
                }

                ExecuteAlterOnTablePieceMeal(alterTableStatement, partsOfColumns);
            }
            else
            {
                // Only this branch reads the alter action, so each nested chunk command, holding
                // at most ten columns, lands here.
                SqlAlterOptions alterColumnOption = BulkStatement.GetAlterColumn();

                // BuildCreateMetadataXml receives this list on the add path; if it holds any
                // entries afterwards, a second update request is sent with a profile body built
                // from them.
                ItemList<string> updateMethods = new ItemList<string>();
                TableMetadata sObjectInformation = null;

                if (alterColumnOption == SqlAlterOptions.ADD_COLUMN)
                {
                    soapSerialization.Append(BuildCreateMetadataXml(newColumnDefinitions, objectName, updateMethods));
                    RequestParams.SetValue("method", "create");
                }
                else if (alterColumnOption == SqlAlterOptions.ALTER_COLUMN)
                {
                    // Table metadata is loaded only when the custom suffix is stripped; otherwise
                    // ResolveReportColumn receives null.
                    if (StripCustomSuffix)
                    {
                        sObjectInformation = ConnectionStringParser2.GetTableInformation(Connection, tableName);
                    }

                    soapSerialization.Append("<update xmlns=\"http://soap.sforce.com/2006/04/metadata\">");
                    soapSerialization.Append("<UpdateMetadata>");

                    foreach (SqlColumnDefinition columnDefinition in newColumnDefinitions)
                    {
                        soapSerialization.Append("<metadata xsi:type=\"CustomField\">");
                        string fullName = objectName + "." + ResolveReportColumn(StripCustomSuffix, sObjectInformation, columnDefinition.ColumnName);
                        WriteFieldMetadata(fullName, columnDefinition, soapSerialization);
                        soapSerialization.Append("</metadata>");
                    }

                    soapSerialization.Append("</UpdateMetadata>");
                    soapSerialization.Append("</update>");
                    RequestParams.SetValue("method", "update");
                }
                else if (alterColumnOption == SqlAlterOptions.DROP_COLUMN)
                {
                    if (StripCustomSuffix)
                    {
                        sObjectInformation = ConnectionStringParser2.GetTableInformation(Connection, tableName);
                    }

                    soapSerialization.Append("<deleteMetadata xmlns=\"http://soap.sforce.com/2006/04/metadata\">");
                    soapSerialization.Append("<type>CustomField</type>");
                    foreach (SqlColumnDefinition columnDefinition in newColumnDefinitions)
                    {
                        // Unlike the update path, the resolved field name is lowercased here, so
                        // the whole full name is lowercase.
                        string fullName = objectName + "." + ResolveReportColumn(StripCustomSuffix, sObjectInformation, columnDefinition.ColumnName).ToLower();
                        soapSerialization.Append("<fullName>" + fullName + "</fullName>");
                    }
                    soapSerialization.Append("</deleteMetadata>");
                    RequestParams.SetValue("method", "delete");
                }

                RequestParams.SetValue("soapbody", soapSerialization.ToString());
                // This metadata call completes before the profile update below, which reuses the
                // same RequestParams with method and soapbody overwritten.
                sqlCommand.Execute(new CreateObjectHandler(), RequestParams, this);

                if (updateMethods.Count > 0)
                {
                    RequestParams.SetValue("method", "update");
                    RequestParams.SetValue("soapbody", BuildUpdateProfileXml(updateMethods));
                    sqlCommand.Execute(new CreateObjectHandler(), RequestParams, this);
                }
            }
        }

        private void ExecuteAlterOnTablePieceMeal(SqlStatement alterTableStatement, SqlCollection<SqlColumnDefinition> partsOfColumns)
        {
            // The parsed statement is changed in place to carry only this chunk's columns, then
            // reparsed and run as a new command, so each chunk makes its own request.
            try
            {
                ((SqlAlterTableStatement)alterTableStatement).GetAlterTableAction().SetColumnDefinitions(partsOfColumns);
                SqlParser newAlterforOnlyColumns = new SqlParser(alterTableStatement);
                ExecutionContext.SetParameter("query", newAlterforOnlyColumns);
                ExecutionContext.ExecuteCommand(new AlterTableCommand(), RequestParams);
            }
            catch (ApiException e)
            {
                // With ContinueOnAlterException true, a failed chunk is skipped and later chunks
                // still run; the default false rethrows and stops the remaining chunks.
                bool continueOnException = StringUtil.GetBoolean(Connection.GetConnectionProperty("ContinueOnAlterException"), false);
                if (!continueOnException)
                {
                    throw e;
                }
            }
        }

        #endregion

        #region  Map methods

        void IExecutionContext.OnRecord(DataRow2 row) { OnResultRow(row); }
        /// <summary>
        /// Alter operations produce no result rows, so records passed back by the executor are
        /// ignored.
        /// </summary>
        public void OnResultRow(DataRow2 r) { }

        public string GetDefaultText()
        {
            string commandText = "";
            return commandText;
        }

        #endregion
    }
}
