using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// One side of a WHERE condition as read by ConnectionStringParser2.X: the column it names,
    /// or the value (or the IN list of values) it holds.
    /// </summary>
    internal class ColumnRef
    {
        private ColumnInfo column;
        private string value;
        private ItemList<string> values = new ItemList<string>();

        /// <summary>The column named.</summary>
        public ColumnInfo Na() { return column; }

        public void Na(ColumnInfo info) { column = info; }

        /// <summary>The column name or the single value.</summary>
        public string mz() { return value; }

        public void mz(string text) { value = text; }

        /// <summary>Every value of an IN list (or the single value).</summary>
        public ItemList<string> Nr() { return values; }
    }
}
