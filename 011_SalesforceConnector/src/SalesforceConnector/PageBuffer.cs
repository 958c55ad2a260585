using System.Collections.Generic;

namespace SalesforceConnector
{
    /// <summary>
    /// Rows a bulk query wrote for the reader: Kw(capacity, columns) starts the buffer with its
    /// columns, Bd() gives a handle to fill a row, Ne(handle) ends the row. x() is true once the
    /// buffer has its columns.
    /// </summary>
    internal class PageBuffer
    {
        private string[] columns;
        private readonly List<string[]> rows = new List<string[]>();

        public bool x() { return columns != null; }

        public void Kw(int capacity, string[] columnNames) { columns = columnNames; }

        public string[] Columns() { return columns; }

        public List<string[]> Rows() { return rows; }

        public BufferHandle Bd() { return new BufferHandle(columns ?? new string[0]); }

        public void Ne(BufferHandle handle)
        {
            if (handle.HasValues()) rows.Add(handle.Values());
        }
    }
}
