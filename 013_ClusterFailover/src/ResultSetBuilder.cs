using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>Builds a result set from columns and rows of values.</summary>
  internal sealed class ResultSetBuilder {
    private ColumnInfo[] columns = new ColumnInfo[0];
    private readonly List<object[]> rows = new List<object[]>();

    public ResultSetBuilder(IDataSource source, object options) {
    }

    /// <summary>Sets the columns and the rows.</summary>
    public ResultSetBuilder I(ColumnInfo[] columns, ColumnList<global::ColumnFilter> values) {
      this.columns = columns;
      foreach (global::ColumnFilter row in values) {
        object[] cells = new object[columns.Length];
        for (int i = 0; i < cells.Length; i++)
          cells[i] = row.Get(i);
        rows.Add(cells);
      }
      return this;
    }

    /// <summary>The result set.</summary>
    public IResultSet Y() {
      return new RowResultSet(columns, rows, -1);
    }
  }
}
