/*
 * Updates one SharePoint list item for an UPDATE statement. After ValidateQuery passes, it either
 * hands the work to ExecuteBatch or builds a request and calls UpdateListItemsOperation. The
 * request carries the list's internal name, repeated name#, value# and format# entries for
 * writable columns, and the item id taken from a read-only key column. On the batch path, rows
 * received through FireItem feed ProcessBatchResults.
 */
using System;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
	/// <summary>
/// Implements the Update operation for the SharePoint Web stored procedure
/// </summary>
	internal class SharePointUpdateOperation : StatementOperationBase, RSSBus.RSBOperation, RSSBus.RSBCallback
	{
		 public void Exec(RSSBus.RSBContext context)
		{ 	Initialize(context);

			SqlTable table = Query.GetStatement().GetTable();
			const string procedureName = "spsUpdate";

			string id = "";

			string tableName = table.GetName();
			if (tableName == null)
				throw MessageCatalog.CreateException("Update", "The list must be specified." );
			bool callback = false;
			// ValidateQuery fills errormsg, so it must run before the message is built.
			if (!ValidateQuery(Query.GetStatement()))
			{
				throw MessageCatalog.CreateException("SharePointException", "The {0} query is invalid. Error: {1}", Query.GetOriginal(), errormsg);
			}

				callback = ExecuteBatch(procedureName, this);
			if (!callback)
			{
				context.CreateItem();


				// Perform operation.
				string containsListID = null;
				try
				{
					TableInfo [] infos = Connection.GetTables(table.GetCatalog(), table.GetSchema(), null);// Get all available tables in specified catalog/schema.
					foreach (TableInfo info in infos)
					{
						// Table names are matched ignoring case. With no match, the "list"
						// attribute is set to null.
						if (info.GetTableName().ToLower().Equals(tableName.ToLower()))
						{
							// Get the row containing the info for the given table.
							containsListID = info.GetExtraInfo("internaltablename");
							break;
						}
					}
				}
				catch (System.Exception exception)
				{
					throw MessageCatalog.CreateException("SharePoint Exception", ExceptionFormatter.e(exception));
				}

				RequestItem.SetAttr("list", containsListID);

				string msg;
				ArnPairList<string> tableColumnsToBeUpdated;
				// This is lower-cased so that the IndexOf check below, which also lower-cases the
				// column name, matches regardless of case.
				msg = Batch.M(Query.GetStatement()).ToLower();
				tableColumnsToBeUpdated = StringUtil.TY(StringSlicer.I(msg, ","));
				try
				{
					ColumnInfo [] sharePointColumnsInfo = TableLookup.l(Connection, table.GetCatalog(), table.GetSchema(), table.GetName());
					RequestItem.ClearAttrs("name");
					RequestItem.ClearAttrs("value");
					RequestItem.ClearAttrs("format");

					SqlCollection<SqlColumn> columnCollection = Query.GetStatement().GetColumns();
					foreach (ColumnInfo columnInfo in sharePointColumnsInfo)
					{
						string columnName = columnInfo.GetColumnName();
						if (!columnInfo.GetIsReadonly())
						{
							string columnValue = TableLookup.LH(columnCollection, columnName);
							// A writable column found in tableColumnsToBeUpdated is sent with an
							// empty value even when the statement supplies one; continue skips the
							// value branch.
							if (tableColumnsToBeUpdated.IndexOf(columnName.ToLower()) != -1)
							{
								RequestItem.SetAttr("name#", columnInfo.GetExtraInfo("internalcolumnname"));
								RequestItem.SetAttr("value#", "");
								RequestItem.SetAttr("format#", "" + columnInfo.GetDataType());
								continue;
							}
							else if (columnValue != null)
							{
								// Any other writable column is sent only when TableLookup.LH
								// returns a non-null value for it.
								RequestItem.SetAttr("name#", columnInfo.GetExtraInfo("internalcolumnname"));
								RequestItem.SetAttr("value#", columnValue);
								RequestItem.SetAttr("format#", "" + columnInfo.GetDataType());
							}
						}
						else
						{
							// Read-only key columns other than FileRef supply the item id from the
							// request item's attribute of the same name; with several such
							// columns, the last one wins. A missing attribute throws, and the
							// catch below rewraps that as a "SharePoint Exception".
							if (columnInfo.GetIsKey() && !columnName.Equals("FileRef"))
							{
								if (RequestItem.GetAttr(columnName) != null)
								{
									id = RequestItem.GetAttr(columnName);
								}
								else
								{
									throw MessageCatalog.CreateException("Update", "Specify the {0} column  to update data in the {1} table." ,columnName, tableName);
								}
							}
						}
					}
				}
				catch (System.Exception exception)
				{
					throw MessageCatalog.CreateException("SharePoint Exception", ExceptionFormatter.e(exception));
				}

				// id stays "" when no read-only key column other than FileRef exists.
				RequestItem.SetAttr("itemid", id);

				((IOperationCaller)context).Call(new UpdateListItemsOperation(), RequestItem);
			}
			else
			{
				ProcessBatchResults(PendingItems);
			}
		}

		 public string Info()
		{
			string info = "";

			return info;
		}

		/// <summary>
		/// The response of the callback
		/// </summary>
		/// <param name="item"> The response </param>
		 public void FireItem(RSSBus.RSBItem item)
		{
			ResultItem row = ((ItemWrapper)item).c();
			PendingItems.Add(row);
		}

		private string errormsg = null;
		/// <summary>
		/// Returns false and sets errormsg for a non-UPDATE statement, a non-general SET column, or
		/// a value that cannot be evaluated. A null value expression passes.
		/// </summary>
		private bool ValidateQuery(SqlStatement statement)
		{
			errormsg = null;
			if (statement is SqlUpdateStatement)
			{
				SqlCollection<SqlColumn> columns = statement.GetColumns();
				foreach (SqlColumn column in columns)
				{
					if (column is SqlGeneralColumn)
					{
						// check that the expression can be evaluated.
						SqlExpression value = column.GetValueExpr();
						if (value != null && !value.IsEvaluatable())
						{
							errormsg = ErrorFormatter.w(MessageCatalog.Instance, "The value in set clause could not be evaluated." );
							return false;
						}
					}
					else
					{
						errormsg = ErrorFormatter.w(MessageCatalog.Instance, "The column in set clause MUST be the general column." );
						return false;
					}
				}
			}
			else
			{
				errormsg = ErrorFormatter.w(MessageCatalog.Instance, "The statement is not an UPDATE statement." );
				return false;
			}
			return true;
		}
	}
}
