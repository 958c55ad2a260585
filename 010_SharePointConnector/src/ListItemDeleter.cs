/*
 * Deletes SharePoint list items in one of two ways. After Initialize, ExecuteBatch handles a
 * DELETE that carries a row selection; this object is the callback, so FireItem fills PendingItems
 * and ProcessBatchResults turns them into result rows. Otherwise the list's internal name is
 * looked up in the table catalog, and the item id comes from the request value of the first key
 * column. A single UpdateListItems call then receives them.
 */
using System;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector {
  internal class ListItemDeleter : SharePointBatchUtil, RSBOperation, RSBCallback {
    public void Exec(RSBContext c) {
      Initialize(c);
      string operation = "spsDelete";
      string itemId = "";
      string table = Query.GetStatement().GetTable().GetName();
      if (itemId == null || table == null) {
        throw MessageCatalog.CreateException("Delete", "The list must be specified.");
      }
      bool fastMode = false;
      // ExecuteBatch returns true only when the DELETE statement yields a selection command. In
      // that case the batch has already been sent and PendingItems holds the response.
      fastMode = this.ExecuteBatch(operation, this);
      if (!fastMode) {
        string listName = null;
        string baseTemplate = "";
        try {
          // The table name from the SQL statement is swapped for the catalog's internal name. If
          // the catalog does not know the table, listName stays null.
          TableCatalog catalog = new TableCatalog(Connection.GetTables(null, null, null));
          if (catalog.D(table)) {
            listName = catalog.dp(table, "internaltablename");
            baseTemplate = StringUtil.IfEmpty(catalog.dp(table, "basetemplate"), "");
          }
        } catch (Exception ex) {
          throw MessageCatalog.CreateException("SharePoint Exception", ExceptionFormatter.e(ex));
        }
        try {
          ColumnInfo[] cols = TableLookup.V(Connection, table);
          // Only the first key column decides the id. Its value from the request is used; if that
          // value is missing, the delete stops with an error naming the column and table.
          foreach (ColumnInfo col in cols) {
            string name = col.GetColumnName();
            if (col.GetIsKey()) {
              if (RequestItem.GetAttr(name) != null) {
                itemId = RequestItem.GetAttr(name);
                break;
              }
              throw MessageCatalog.CreateException("SharePoint Exception", "Specify the {0} to delete data from {1}.", name, table);
            }
          }
        } catch (Exception ex) {
          throw MessageCatalog.CreateException("SharePoint Exception", ExceptionFormatter.e(ex));
        }
        RequestItem.SetAttr("itemid", itemId);
        // fileref is passed on only when the input supplies a non-empty value.
        if (!StringUtil.IsNullOrEmpty(c.GetInput("fileref"))) {
          RequestItem.SetAttr("fileref", c.GetInput("fileref"));
        }
        RequestItem.SetAttr("list", listName);
        ((IOperationCaller)c).Call(new UpdateListItems(), RequestItem);
      } else {
        this.ProcessBatchResults(PendingItems);
      }
    }

    public string Info() {
      return "";
    }

    /// <summary>
    /// Called back for each item the batch operation returns. It queues the items where
    /// ExecuteBatch checks for at least one and ProcessBatchResults reads the first.
    /// </summary>
    public void FireItem(RSBItem item) {
      ResultItem result = ((ItemWrapper)item).c();
      PendingItems.Add(result);
    }
  }
}
