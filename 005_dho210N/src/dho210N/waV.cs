using System;
using System.Collections.Generic;
using System.Linq;
using EvdeFen.Sql;

namespace dho210N {
  /// <summary>The tables of a connection's schema (CC.D), found by name without case.</summary>
  internal class waV {
    private readonly List<TableInfo> tables = new List<TableInfo>();

    public void I(TableInfo table) { tables.Add(table); }

    public TableInfo[] L() { return tables.ToArray(); }

    /// <summary>The table of that name (its name or its internal name); null when there is none.</summary>
    public TableInfo b(string name) {
      return tables.FirstOrDefault(t => string.Equals(t.GetTableName(), name, StringComparison.OrdinalIgnoreCase))
        ?? tables.FirstOrDefault(t => string.Equals(t.GetExtraInfo("InternalTableName"), name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>An extra value of the table of that name.</summary>
    public string yv(string name, string info) {
      return TableInfo.GetExtraInfo(b(name), info);
    }
  }
}
