using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace dho210N {
  /// <summary>
  /// The columns of one table as the column handler (FzH) describes them: looked up by name
  /// (without case) or by position.
  /// </summary>
  internal class TableColumns {
    private readonly List<ColumnInfo> columns = new List<ColumnInfo>();

    public TableColumns(IEnumerable<ColumnInfo> list) {
      columns.AddRange(list);
    }

    /// <summary>The column of that name; null when the table has none.</summary>
    public ColumnInfo I(string name) {
      foreach (ColumnInfo column in columns)
        if (string.Equals(column.GetColumnName(), name, StringComparison.OrdinalIgnoreCase))
          return column;
      return null;
    }

    /// <summary>All the columns, in order.</summary>
    public ColumnInfo[] I() {
      return columns.ToArray();
    }

    public int r() {
      return columns.Count;
    }

    public ColumnInfo D(int index) {
      return columns[index];
    }

    public ColumnInfo g(int index) {
      return columns[index];
    }

    /// <summary>The position of the column of that name; -1 when the table has none.</summary>
    public int g(string name, object unused) {
      for (int i = 0; i < columns.Count; i++)
        if (string.Equals(columns[i].GetColumnName(), name, StringComparison.OrdinalIgnoreCase))
          return i;
      return -1;
    }

    /// <summary>The name of the column at that position.</summary>
    public string w(int index) {
      return columns[index].GetColumnName();
    }

    /// <summary>An extra information value of a column; null when the column or the value is missing.</summary>
    public string yv(string name, string infoName) {
      ColumnInfo column = I(name);
      return column == null ? null : column.GetExtraInfo(infoName);
    }
  }
}
