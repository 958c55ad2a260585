using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>The rows of a statement's result, held in memory, with their columns; or the count a write affected.</summary>
  internal sealed class RowResultSet : IResultSet {
    private readonly ColumnInfo[] columns;
    private readonly List<object[]> rows;
    /// <summary>
    /// Independent of rows; a write result can carry a count with no rows.
    /// </summary>
    private readonly int affected;
    /// <summary>
    /// -1 is before the first row. GetValue there throws ArgumentOutOfRangeException.
    /// </summary>
    private int position = -1;

    public RowResultSet(ColumnInfo[] columns, List<object[]> rows, int affected) {
      this.columns = columns;
      this.rows = rows;
      this.affected = affected;
    }

    internal List<object[]> GetRows() {
      return rows;
    }

    public bool Previous() {
      if (position < 0)
        return false;
      // Stepping back from row 0 lands on -1 and returns false.
      position--;
      return position >= 0;
    }

    public bool Next() {
      // The position stops one past the end. With 2 rows, Next goes to 0 and 1 (true), then to 2
      // (false), and stays at 2.
      if (position >= rows.Count)
        return false;
      position++;
      return position < rows.Count;
    }

    public bool Absolute(int row) {
      // Out-of-range rows are stored anyway; a later GetValue then throws.
      position = row;
      return row >= 0 && row < rows.Count;
    }

    public void Close() {
    }

    public ColumnInfo[] GetMetadata() {
      return columns;
    }

    public object GetValue(int colIndex) {
      return rows[position][colIndex];
    }

    public object GetValue(int colIndex, int dataType) {
      return GetValue(colIndex);
    }

    public int GetColumnCount() {
      return columns.Length;
    }

    public int GetRowsAffected() {
      return affected;
    }

    public void AddNextPageWatcher(INextPageWatcher watcher) {
    }
  }
}
