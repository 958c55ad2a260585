using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// The pseudo columns the PseudoColumns property names for a table: "Table.Column" entries,
  /// comma separated, "*" for any table or column.
  /// </summary>
  internal static class PseudoColumnSet {
    public static List<string> Parse(string setting, string table) {
      List<string> columns = new List<string>();
      foreach (string entry in StringHelper2.SplitNonEmpty(setting, true, ",")) {
        int dot = entry.IndexOf('.');
        if (dot <= 0)
          continue;
        string entryTable = entry.Substring(0, dot);
        if (entryTable == "*" || StringHelper2.EqualsIgnoreCase(entryTable, table))
          columns.Add(entry.Substring(dot + 1));
      }
      return columns;
    }

    public static bool Contains(List<string> columns, string column) {
      foreach (string name in columns) {
        if (name == "*" || StringHelper2.EqualsIgnoreCase(name, column))
          return true;
      }
      return false;
    }
  }
}
