using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The values of one result row with the columns they belong to: value i of the row is the
  /// value of column i.
  /// </summary>
  internal sealed class ResultPayload {
    private readonly bool partial;
    private readonly ColumnInfo[] columns;
    private readonly global::ColumnFilter row;
    private readonly object state;
    internal bool Taken;

    public ResultPayload(bool partial, ColumnInfo[] columns, global::ColumnFilter row, object state) {
      this.partial = partial;
      this.columns = columns;
      this.row = row;
      this.state = state;
    }

    internal void CopyTo(IRequestContext context) {
      if (columns == null || row == null)
        return;
      for (int i = 0; i < columns.Length && i < row.Count; i++) {
        if (columns[i] != null)
          context.SetValue(columns[i].GetColumnName(), row.Get(i));
      }
    }
  }
}
