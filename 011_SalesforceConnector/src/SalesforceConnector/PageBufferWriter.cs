/*
 * Copies each incoming row's values into a buffer taken from the page buffer stored under
 * QueryPageBuffer. Release then closes the current output row and passes the buffer back to that
 * page buffer.
 */
namespace SalesforceConnector {

    internal class PageBufferWriter : IExecutionContext {
        
        public PageBufferWriter(CommandContext context, string[] columns, int pageSize) {
            this.context = context;
            pageBuffer = (PageBuffer)context.GetObject("QueryPageBuffer");
            // When pageBuffer.x() is false, Kw gets pageSize times the column count, so 100 rows
            // of 5 columns gives 500.
            if (!pageBuffer.x())
            {
                pageBuffer.Kw(pageSize * columns.Length, columns);
            }
            buffer = pageBuffer.Bd();
        }
        
        public void Release()
        {
            context.GetCurrentRow().dr(null);
            context.EndRow();
            pageBuffer.Ne(buffer);
        }
        
        void IExecutionContext.OnRecord(DataRow2 row) { WriteRow(row); }
        public void WriteRow(DataRow2 row)
        {
            int index = 0;
            buffer.BI();
            // Values are placed by position in the buffer's own column order, not the row's.
            foreach (string column in buffer.BK())
            {
                buffer.KN(index, row.GetValue(column));
                index++;
            }
        }
        
        private CommandContext context;
        
        private PageBuffer pageBuffer;
        
        private BufferHandle buffer;
    }
}
