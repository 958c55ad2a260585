using System.Collections.Generic;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The per-connection session the operations record into: named record lists (the batch log
    /// O, "LastResultInfo"), the temporary tables INSERT filled (by name, Name#TEMP), and values.
    /// </summary>
    internal class AuditSession
    {
        /// <summary>The name of the batch log list.</summary>
        public static readonly string O = "BatchLog";

        private readonly Dictionary<string, IRecordList> lists = new Dictionary<string, IRecordList>(System.StringComparer.OrdinalIgnoreCase);
        private readonly TableCatalog tables;

        public AuditSession(TableCatalog tables)
        {
            this.tables = tables;
        }

        /// <summary>True when the list exists.</summary>
        public bool Gy(string name) { return lists.ContainsKey(name); }

        /// <summary>Empties the list.</summary>
        public void T(string name) { lists[name] = new IRecordList(); }

        /// <summary>Starts a new session: every list is dropped.</summary>
        public void y() { lists.Clear(); }

        /// <summary>Adds a record to the list.</summary>
        public void S(string name, IRecordList values)
        {
            IRecordList list;
            if (!lists.TryGetValue(name, out list)) { list = new IRecordList(); lists[name] = list; }
            list.Add(values);
        }

        /// <summary>True when the list exists and holds records.</summary>
        public bool Z(string name)
        {
            IRecordList list;
            return lists.TryGetValue(name, out list) && list.Count > 0;
        }

        /// <summary>Drops the temporary table.</summary>
        public void GG(string name) { tables.Drop(name); }

        /// <summary>Creates the temporary table with its columns.</summary>
        public void k(string name, ColumnInfo[] columns) { tables.OpenTable(new SqlTable(name)).SetColumns(columns); }

        /// <summary>Adds the row to the temporary table.</summary>
        public void x(string name, DataRow2 row) { tables.OpenTable(new SqlTable(name)).AddRow(row); }

        /// <summary>The temporary table.</summary>
        public SalesforceTable W(SqlTable table) { return tables.OpenTable(table); }

        /// <summary>The rows of the temporary table.</summary>
        public DataRow2[] M(string tableName) { return tables.OpenTable(new SqlTable(tableName)).Rows(); }
    }
}
