using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// A result held in memory: its columns and rows of values by column position, read forward
    /// or by position, with the count of rows a statement affected.
    /// </summary>
    internal class MetaResultSet : IResultSet
    {
        private readonly ColumnInfo[] columns;
        private readonly RowList<ValueList> rows;
        private int position = -1;
        private int rowsAffected = -1;

        public MetaResultSet(ConnectionInfo connection, ColumnInfo[] columns, RowList<ValueList> rows)
        {
            this.columns = columns;
            this.rows = rows ?? new RowList<ValueList>();
        }

        /// <summary>Sets the count of affected rows.</summary>
        public void d(int count)
        {
            rowsAffected = count;
        }

        /// <summary>Goes back before the first row.</summary>
        public void w()
        {
            position = -1;
        }

        public bool Previous()
        {
            if (position > 0)
            {
                position--;
                return true;
            }
            position = -1;
            return false;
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
            position = row - 1;
            return position >= 0 && position < rows.Count;
        }

        public void Close()
        {
        }

        public ColumnInfo[] GetMetadata()
        {
            return columns;
        }

        public object GetValue(int colIndex)
        {
            ValueList row = rows[position];
            return colIndex < row.Count ? row[colIndex] : null;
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
