using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The link of the data-access chain that answers table and column metadata, keeping what the
  /// next link gave for each table so that it is read once per connection.
  /// </summary>
  internal class ColumnInfoProvider : ProxyIDataAccess {
    private readonly Dictionary<string, ColumnInfo[]> columns = new Dictionary<string, ColumnInfo[]>(StringComparer.OrdinalIgnoreCase);

    public ColumnInfoProvider(IDataConnection conn, IDataAccess access) : base(conn, access) {
    }

    public override ColumnInfo[] GetColumns(string catalog, string schema, string table) {
      string key = catalog + "." + schema + "." + table;
      ColumnInfo[] known;
      if (!columns.TryGetValue(key, out known)) {
        known = Next.GetColumns(catalog, schema, table);
        columns[key] = known;
      }
      return known;
    }

    public override void Reset() {
      columns.Clear();
      base.Reset();
    }
  }
}
