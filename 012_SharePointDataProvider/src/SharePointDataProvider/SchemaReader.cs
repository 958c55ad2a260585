using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// The connection's temporary tables by name ("#TEMP" rows of a batch, "LastResultInfo"):
    /// A() sets the columns of the next table, t() adds a row, y() reads the rows, v() drops one.
    /// </summary>
    internal class SchemaReader
    {
        private readonly Dictionary<string, List<ConnectionParameters>> tables = new Dictionary<string, List<ConnectionParameters>>(StringComparer.OrdinalIgnoreCase);
        private ColumnInfo[] columns;

        /// <summary>The rows of the table.</summary>
        public ConnectionParameters[] y(string name)
        {
            List<ConnectionParameters> rows;
            if (!tables.TryGetValue(name, out rows))
            {
                throw new ConnectorException("500", "The temporary table " + name + " does not exist.");
            }
            return rows.ToArray();
        }

        /// <summary>The table of the connection's schema that the SqlTable names.</summary>
        public SchemaTable F(SqlTable table)
        {
            return new SchemaTable(table.GetName(), connection == null ? new ColumnInfo[0] : connection.GetColumns(null, null, table.GetName()));
        }

        internal ConnectionInfo connection;

        /// <summary>Drops the table.</summary>
        public void v(string name)
        {
            tables.Remove(name);
        }

        /// <summary>Sets the columns of the table the next row goes to.</summary>
        public void A(ColumnInfo[] tableColumns)
        {
            columns = tableColumns;
        }

        /// <summary>Adds the row to the table.</summary>
        public void t(string name, ConnectionParameters row)
        {
            List<ConnectionParameters> rows;
            if (!tables.TryGetValue(name, out rows))
            {
                rows = new List<ConnectionParameters>();
                tables.Add(name, rows);
            }
            rows.Add(row);
        }
    }
}
