namespace ProviderMetadata
{
    /// <summary>
    /// A row. Read from the server, it is the packet P and the slots j that locate each column's
    /// value in it; built by a system table, it is the table's columns and the values of one row
    /// (with the flag the table passes and an extra state object).
    /// </summary>
    internal class RowData
    {
        internal byte[] P;
        internal ColumnValueSlot[] j = new ColumnValueSlot[0];
        private bool stale = true;
        private readonly bool flag;
        private readonly EvdeFen.Sql.ColumnInfo[] columns;
        private readonly ColumnItem values;
        private readonly object state;

        public RowData()
        {
        }

        public RowData(bool flag, EvdeFen.Sql.ColumnInfo[] columns, ColumnItem values, object state)
        {
            this.flag = flag;
            this.columns = columns ?? new EvdeFen.Sql.ColumnInfo[0];
            this.values = values ?? new ColumnItem();
            this.state = state;
        }

        /// <summary>The columns of a system table's row.</summary>
        public EvdeFen.Sql.ColumnInfo[] GetColumns()
        {
            return columns;
        }

        /// <summary>The value of a system table's row at the position.</summary>
        public object GetValue(int index)
        {
            return values == null ? null : values.Get(index);
        }

        /// <summary>Marks the slots for rebuilding, at the start of a new result.</summary>
        public void F()
        {
            stale = true;
        }

        /// <summary>True when the slots must be rebuilt.</summary>
        public bool h()
        {
            return stale;
        }

        /// <summary>Makes one slot per column.</summary>
        public void m(int count)
        {
            j = new ColumnValueSlot[count];
            for (int i = 0; i < count; i++)
                j[i] = new ColumnValueSlot();
            stale = false;
        }
    }
}
