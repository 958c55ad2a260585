using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace dho210N {
  /// <summary>Runs a statement of its own on the connection (HubSpotUpdateHandler: the contact's current additional emails; LtO: the total count).</summary>
  internal class StatementRunner {
    /// <summary>The statement's rows, one item each, its columns as the item's values (null values left out).</summary>
    public static HubSpotScriptItem[] N(string sql, CC connection) {
      DataTable table = ((System.Data.CData.HubSpot.DataConnection)connection).Execute(sql, new Dictionary<string, object>());
      List<HubSpotScriptItem> rows = new List<HubSpotScriptItem>();
      foreach (DataRow row in table.Rows) {
        HubSpotScriptItem item = new HubSpotScriptItem();
        foreach (DataColumn column in table.Columns)
          if (row[column] != DBNull.Value)
            item.SetValue(column.ColumnName, Convert.ToString(row[column], CultureInfo.InvariantCulture));
        rows.Add(item);
      }
      return rows.ToArray();
    }
  }
}
