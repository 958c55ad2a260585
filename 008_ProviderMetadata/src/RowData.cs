namespace ProviderMetadata
{
    /// <summary>
    /// The current row: its packet P and the slots j that locate each column's value in it.
    /// </summary>
    internal class RowData
    {
        internal byte[] P;
        internal ColumnValueSlot[] j = new ColumnValueSlot[0];
        private bool stale = true;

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
