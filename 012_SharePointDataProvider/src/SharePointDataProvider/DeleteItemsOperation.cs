/*
 * Deletes SharePoint list items for a parsed DELETE statement. Execute first offers the statement
 * to ExecuteBatchOperation. For a bulk delete read from a temporary table, the results collected
 * by OnResultReceived are then written out through ApplyResults. Otherwise a single item is
 * deleted: the list's internal name is looked up, the first key column's value is taken from
 * requestParams, and a DeleteItemOperation is run.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;
namespace SharePointDataProvider
{
    internal class DeleteItemsOperation : SqlOperationBase, IOperation, IResultSink
    {
        public void Execute(RequestContext context)
        {
            Initialize(context);
            string operationName = "spsDelete";
            string itemId = "";
            // The table comes from the parsed statement that Initialize has just loaded.
            string tableName = queryParser.GetStatement().GetTable().GetName();
            if (tableName == null)
            {
                throw ExceptionFactory.Create("Delete", "The list must be specified.");
            }
            if (!ExecuteBatchOperation(operationName, this))
            {
                string listName = null;
                try
                {
                    // listName stays null when the table is not in the connection's table list.
                    ISchemaRecord tables = new ISchemaRecord(this.connection.GetTables(null, null, null));
                    if (tables.ContainsTable(tableName))
                    {
                        listName = tables.GetExtraInfo(tableName, "internaltablename");
                    }
                }
                catch (System.Exception ex)
                {
                    throw ExceptionFactory.Create("SharePoint Exception", ExceptionDetails.GetMessage(ex));
                }
                try
                {
                    EvdeFen.Sql.ColumnInfo[] columns = CacheWriter.B((EvdeFen.Sql.IDataConnection)this.connection, tableName);
                    for (int i = 0; i < columns.Length; i++)
                    {
                        EvdeFen.Sql.ColumnInfo column = columns[i];
                        string columnName = column.GetColumnName();
                        // Only the first key column counts. Its value comes from requestParams,
                        // which Initialize filled from equality conditions in the WHERE clause, so
                        // DELETE FROM Tasks WHERE ID = '7' gives itemid "7". Without such a
                        // condition the delete is refused; that error is caught below and rethrown
                        // with its message.
                        if (column.GetIsKey())
                        {
                            if (requestParams.GetValue(columnName) == null)
                            {
                                throw ExceptionFactory.Create("SharePoint Exception", "Specify the {0} to delete data from {1}.", new object[] { columnName, tableName });
                            }
                            itemId = requestParams.GetValue(columnName);
                            break;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    throw ExceptionFactory.Create("SharePoint Exception", ExceptionDetails.GetMessage(ex));
                }
                requestParams.SetValue("itemid", itemId);
                if (!ExceptionHelper.IsNullOrEmpty(context.GetInputValue("fileref")))
                {
                    requestParams.SetValue("fileref", context.GetInputValue("fileref"));
                }
                requestParams.SetValue("list", listName);
                ((DefinitionRegistrar)(object)context).aT(new DeleteItemOperation(), requestParams);
            }
            else
            {
                this.ApplyResults(pendingBatch);
            }
        }
        public string GetDefaultSource()
        {
            return "";
        }
        /// <summary>
        /// Adds each batch result row to pendingBatch, which ExecuteBatchOperation clears before
        /// its request and checks afterwards.
        /// </summary>
        public void OnResultReceived(ConnectionParameters result)
        {
            ResultRow row = ((ResultWrapper)(object)result).w();
            pendingBatch.Add(row);
        }
    }
}
