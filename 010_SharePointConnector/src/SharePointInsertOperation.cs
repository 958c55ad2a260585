/*
 * Inserts a SharePoint list item for an INSERT statement. When ExecuteBatch returns false, it
 * looks up the list's internal name and collects each writable column that the statement gives a
 * value. It then calls AddListItemsOperation with those columns as repeated name#, value# and
 * format# attributes. When ExecuteBatch returns true, the items gathered through FireItem in
 * PendingItems are processed instead.
 */
using System;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
	/// <summary>
/// Implements the Insert operation for the SharePoint Web stored procedure
/// </summary>
	internal class SharePointInsertOperation : StatementOperationBase, RSSBus.RSBOperation, RSSBus.RSBCallback
	{
		 public void Exec(RSSBus.RSBContext context)
		{ 	Initialize(context);
			const string procedureName = "spsInsert";

			string id = context.GetInput("id");
			string tableName = Query.GetStatement().GetTable().GetName();

			if (tableName == null)
				throw MessageCatalog.CreateException("Insert", "The list in which the item is to be inserted must be specified." );
			bool callback = false;

				// This operation is passed as the callback. FireItem appends each item it receives
				// to PendingItems, which ProcessBatchResults reads when ExecuteBatch returns true.
				callback = ExecuteBatch(procedureName, this);
			if (!callback)
			{
				// Perform operation.
				string containsListID = null;
				try
				{
					TableCatalog tables = new TableCatalog(Connection.GetTables(null, null, null)); // Get all available tables.
					// When tables.D returns false, containsListID stays null and the "list"
					// attribute is set to null.
					if (tables.D(tableName))
					{
						// Get the row containing the info for the given table.
						containsListID = tables.dp(tableName, "internaltablename");
					}
				}
				catch (System.Exception exception)
				{
					throw MessageCatalog.CreateException("SharePoint Exception", ExceptionFormatter.e(exception));
				}

				RequestItem.SetAttr("id", id);
				RequestItem.SetAttr("list", containsListID);

				try
				{
					RequestItem.ClearAttrs("name");
					RequestItem.ClearAttrs("value");
					RequestItem.ClearAttrs("format");
					ColumnInfo[] columnsInfo = TableLookup.V(Connection, tableName);
					SqlCollection<SqlColumn> columnCollection = Query.GetStatement().GetColumns();
					foreach (ColumnInfo info in columnsInfo)
					{
						string columnName = info.GetColumnName();
						string columnValue = null;

						foreach (SqlColumn column in columnCollection)
						{
							// A column counts only if it is a general column with a value
							// expression and its name matches ignoring case. A SQL NULL is sent as
							// an empty string, and any other value as invariant-culture text.
							if ((column is SqlGeneralColumn && StringUtil.EqualsIgnoreCase(columnName, column.GetColumnName())) && column.GetValueExpr() != null)
							{
								if (column.IsValueNull())
									columnValue = "";
								else
									columnValue = column.GetValueExpr().Evaluate().GetValueAsString("", System.Globalization.CultureInfo.InvariantCulture);
								break;
							}
						}

						// Read-only columns and columns absent from the statement are skipped, so
						// only the supplied values are sent.
						if (!info.GetIsReadonly() && columnValue != null)
						{
							RequestItem.SetAttr("name#", info.GetExtraInfo("internalcolumnname"));
							RequestItem.SetAttr("value#", columnValue);
							RequestItem.SetAttr("format#", "" + info.GetDataType());
						}
					}
				}
				catch (System.Exception exception)
				{
					throw MessageCatalog.CreateException("SharePoint Exception", ExceptionFormatter.e(exception));
				}

				((IOperationCaller)context).Call(new AddListItemsOperation(), RequestItem);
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
	}
}
