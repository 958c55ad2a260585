using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// The columns of a table, by position: g is the count, c the column, PB whether the server
    /// generates its value (an auto-increment column, which takes a statement's generated key).
    /// </summary>
    internal class ColumnCatalog
    {
        private readonly ColumnInfo[] columns;

        public ColumnCatalog(ColumnInfo[] columns)
        {
            this.columns = columns ?? new ColumnInfo[0];
        }

        public int g()
        {
            return columns.Length;
        }

        public ColumnInfo c(int index)
        {
            return columns[index];
        }

        public ColumnInfo P(int index)
        {
            return columns[index];
        }

        public bool PB(int index)
        {
            return columns[index].GetIsAutoIncrement();
        }
    }
}
