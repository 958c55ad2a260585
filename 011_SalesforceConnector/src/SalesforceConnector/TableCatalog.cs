using System.Collections.Generic;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The in-memory tables of a connection: temporary tables (Name#TEMP) filled by INSERT and
    /// read back by the bulk operations, and the rows an operation hands back as a result table.
    /// </summary>
    internal class TableCatalog
    {
        private readonly Dictionary<string, SalesforceTable> tables = new Dictionary<string, SalesforceTable>(System.StringComparer.OrdinalIgnoreCase);

        public SalesforceTable OpenTable(SqlTable table)
        {
            SalesforceTable result;
            if (!tables.TryGetValue(table.GetName(), out result))
            {
                result = new SalesforceTable(table.GetName());
                tables[table.GetName()] = result;
            }
            return result;
        }

        public void Drop(string name)
        {
            tables.Remove(name);
        }

        public void Store(ColumnInfo[] columns, ObjectList<DataRow2> rows)
        {
            SalesforceTable table = new SalesforceTable("result");
            table.SetColumns(columns);
            foreach (DataRow2 row in rows)
            {
                table.AddRow(row);
            }
            tables["result"] = table;
        }
    }
}
