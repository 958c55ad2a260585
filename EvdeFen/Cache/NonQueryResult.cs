using EvdeFen.Sql;

namespace EvdeFen.Cache
{
    /// <summary>
    /// The result of a statement that returns no rows: its affected-row count and the columns
    /// it describes, if any.
    /// </summary>
    public class NonQueryResult : IResultSet
    {
        private readonly int rowsAffected;
        private readonly ColumnInfo[] columns;

        public NonQueryResult(int rowsAffected, ColumnInfo[] columns)
        {
            this.rowsAffected = rowsAffected;
            // Never null. Columns given here make FieldCount non-zero, so a reader shows a header
            // with no rows and no count.
            this.columns = columns ?? new ColumnInfo[0];
        }

        public bool Previous()
        {
            return false;
        }

        /// <summary>
        /// The cursor never moves, so there is never a row to read.
        /// </summary>
        public bool Next()
        {
            return false;
        }

        public bool Absolute(int row)
        {
            return false;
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
            return null;
        }

        public object GetValue(int colIndex, int dataType)
        {
            return null;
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
