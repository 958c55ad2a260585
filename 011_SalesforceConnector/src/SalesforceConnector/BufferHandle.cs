namespace SalesforceConnector
{
    /// <summary>
    /// One row being written into a PageBuffer: BK() lists the columns, KN(i, value) sets one,
    /// BI() starts the row.
    /// </summary>
    internal class BufferHandle
    {
        private readonly string[] columns;
        private string[] values;

        public BufferHandle(string[] columns)
        {
            this.columns = columns;
        }

        public void BI() { values = new string[columns.Length]; }

        public string[] BK() { return columns; }

        public void KN(int index, string value) { values[index] = value; }

        public bool HasValues() { return values != null; }

        public string[] Values() { return values; }
    }
}
