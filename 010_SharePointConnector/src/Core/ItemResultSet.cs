using System.Collections.Generic;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
    /// <summary>
    /// The rows a script pushed, read as a result set: one row per item, one column per attribute
    /// (named by the column list given, or else every attribute in the order first pushed).
    /// Attributes named with a prefix ("rsb:", "other:") are not columns.
    /// </summary>
    internal class ItemResultSet : IResultSet
    {
        private readonly IList<RSBItem> rows;
        private readonly ColumnInfo[] columns;
        private readonly int rowsAffected;
        /// <summary>
        /// Position -1 is before the first row and rows.Count is past the last. Next stops one past
        /// the end, so repeated calls keep returning false.
        /// </summary>
        private int position = -1;

        public ItemResultSet(IList<RSBItem> rows, ColumnInfo[] columns, int rowsAffected)
        {
            this.rows = rows;
            // With no column list, the columns come from the pushed attributes, so a result set
            // over zero rows has no columns.
            this.columns = columns ?? ColumnsOf(rows, null);
            this.rowsAffected = rowsAffected;
        }

        public static ColumnInfo[] ColumnsOf(IList<RSBItem> rows, string table)
        {
            List<string> names = new List<string>();
            HashSet<string> seen = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
            foreach (RSBItem row in rows)
            {
                foreach (string name in row.ListAttrs())
                {
                    // Names holding a colon are skipped. The set ignores case, so "Title" then
                    // "title" make one column, spelled as first seen.
                    if (name.IndexOf(':') < 0 && seen.Add(name))
                    {
                        names.Add(name);
                    }
                }
            }
            ColumnInfo[] result = new ColumnInfo[names.Count];
            for (int i = 0; i < names.Count; i++)
            {
                // Every derived column is a string of size 2000, whatever the attribute holds.
                result[i] = new ColumnInfo(table, null, names[i], null, (int)System.Data.DbType.String, 2000);
            }
            return result;
        }

        public IList<RSBItem> Rows
        {
            get { return rows; }
        }

        public bool Previous()
        {
            if (position < 0)
            {
                return false;
            }
            position--;
            return position >= 0;
        }

        public bool Next()
        {
            if (position < rows.Count)
            {
                position++;
            }
            return position < rows.Count;
        }

        public bool Absolute(int row)
        {
            // Any row number is stored, even out of range. GetValue then throws until the cursor
            // is back inside.
            position = row;
            return row >= 0 && row < rows.Count;
        }

        public void Close()
        {
            // Parks the cursor past the end, so afterwards Next returns false and GetValue throws.
            position = rows.Count;
        }

        public ColumnInfo[] GetMetadata()
        {
            return columns;
        }

        public object GetValue(int colIndex)
        {
            if (position < 0 || position >= rows.Count)
            {
                throw new System.InvalidOperationException("There is no current row.");
            }
            // Only the first value (index 0) of the attribute is read.
            return rows[position].GetAttr(columns[colIndex].GetColumnName(), 0);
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
            return rowsAffected;
        }

        public void AddNextPageWatcher(INextPageWatcher watcher)
        {
        }
    }
}
