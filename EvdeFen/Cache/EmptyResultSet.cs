using System.Collections.Generic;
using EvdeFen.Sql;

namespace EvdeFen.Cache
{
    /// <summary>
    /// A result set kept in memory: its columns, and the rows added to it (none at first).
    /// </summary>
    public class EmptyResultSet : IResultSet
    {
        /// <summary>
        /// Never null: a null column array becomes empty.
        /// </summary>
        private readonly ColumnInfo[] columns;
        private readonly List<object[]> rows = new List<object[]>();
        /// <summary>
        /// -1 is before the first row; Count is past the last.
        /// </summary>
        private int position = -1;

        public EmptyResultSet(ColumnInfo[] columns)
        {
            this.columns = columns ?? new ColumnInfo[0];
        }

        public void AddRow(object[] row)
        {
            // Rows may be added while reading, because Next checks the count on every call.
            rows.Add(row);
        }

        public bool Previous()
        {
            // At or before the first row this returns false and does not move.
            if (position <= 0)
                return false;
            position--;
            return true;
        }

        public bool Next()
        {
            if (position + 1 >= rows.Count)
            {
                // Running off the end parks the position at Count, so a later Previous returns to
                // the last row.
                position = rows.Count;
                return false;
            }
            position++;
            return true;
        }

        public bool Absolute(int row)
        {
            // 1-based: row 1 is the first; out of range, the position is left as it was.
            if (row < 1 || row > rows.Count)
                return false;
            position = row - 1;
            return true;
        }

        /// <summary>
        /// Does nothing; the rows stay readable after Close.
        /// </summary>
        public void Close()
        {
        }

        public ColumnInfo[] GetMetadata()
        {
            return columns;
        }

        public object GetValue(int colIndex)
        {
            // Must be on a row: at -1 or Count the list index throws. A short row gives null for
            // its missing columns.
            object[] row = rows[position];
            return colIndex < row.Length ? row[colIndex] : null;
        }

        public object GetValue(int colIndex, int dataType)
        {
            return GetValue(colIndex);
        }

        public int GetColumnCount()
        {
            return columns.Length;
        }

        public int GetRowsAffected()
        {
            return -1;
        }

        public void AddNextPageWatcher(INextPageWatcher watcher)
        {
        }
    }
}
