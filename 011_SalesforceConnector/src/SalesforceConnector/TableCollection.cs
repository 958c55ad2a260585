using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Tables listed by the connection; c() gives them.
    /// </summary>
    internal class TableCollection
    {
        private readonly TableInfo[] tables;

        public TableCollection(TableInfo[] tables)
        {
            this.tables = tables ?? new TableInfo[0];
        }

        public TableInfo[] c() { return tables; }
    }
}
