using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// The columns of one table, looked up by name (or alias) without case.
    /// </summary>
    internal class ColumnCache
    {
        private readonly ColumnInfo[] columns;

        public ColumnCache(ColumnInfo[] columns)
        {
            this.columns = columns ?? new ColumnInfo[0];
        }

        /// <summary>The number of columns.</summary>
        public int O()
        {
            return columns.Length;
        }

        /// <summary>The column at index.</summary>
        public ColumnInfo w(int index)
        {
            return columns[index];
        }

        /// <summary>The position of the column named name (or alias), or -1.</summary>
        public int B(string name, string alias)
        {
            for (int i = 0; i < columns.Length; i++)
            {
                if (StringHelper.EqualsIgnoreCase(columns[i].GetColumnName(), name) || (alias != null && StringHelper.EqualsIgnoreCase(columns[i].GetColumnName(), alias)))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>The column named name (or alias), or null.</summary>
        public ColumnInfo N(string name, string alias)
        {
            int index = B(name, alias);
            return index < 0 ? null : columns[index];
        }

        public ColumnInfo j(string name)
        {
            return N(name, null);
        }
    }
}
