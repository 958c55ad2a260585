using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Maps the columns of an INSERT ... SELECT (or a temp-table insert) to the target table: the
    /// target column names (L), their metadata (h, null where the table has no such column), and
    /// the source and target column lists.
    /// </summary>
    internal class ColumnMapping
    {
        protected internal string[] L;
        protected internal ColumnInfo[] h;
        public string[] SourceColumns;
        /// <summary>The position of each source column in the source table (-1 when it has none).</summary>
        protected internal int[] Q;
        public ColumnInfo[] TargetColumns;

        public ColumnMapping(SalesforceTable source, SqlParser parser, IDataConnection connection) : this(source, parser, connection, false)
        {
        }

        public ColumnMapping(SalesforceTable source, SqlParser parser, IDataConnection connection, bool map)
        {
            SqlStatement statement = parser.GetStatement();
            SqlCollection<SqlColumn> columns = statement.GetColumns();
            int count = columns == null ? 0 : columns.Size();
            L = new string[count];
            h = new ColumnInfo[count];
            SourceColumns = new string[count];
            Q = new int[count];
            TargetColumns = new ColumnInfo[count];
            ColumnInfo[] infos = connection.GetColumns(null, null, statement.GetTableName()) ?? new ColumnInfo[0];
            for (int i = 0; i < count; i++)
            {
                SqlColumn column = columns.Get(i);
                L[i] = column.GetColumnName();
                SourceColumns[i] = column.HasAlias() ? column.GetAlias() : L[i];
                Q[i] = source == null ? -1 : source.Ke(SourceColumns[i]);
                foreach (ColumnInfo info in infos)
                {
                    if (string.Equals(info.GetColumnName(), L[i], System.StringComparison.OrdinalIgnoreCase))
                    {
                        h[i] = info;
                        break;
                    }
                }
                TargetColumns[i] = h[i] ?? new ColumnInfo(L[i], (int)System.Data.DbType.String, 0);
            }
            if (map)
            {
                InitializeArrays();
                for (int i = 0; i < count; i++)
                {
                    MapColumn(i);
                }
            }
        }

        public virtual void InitializeArrays()
        {
        }

        public virtual void MapColumn(int index)
        {
        }
    }
}
