using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The columns of a table as the engine describes them, found by name in any letter case.
    /// </summary>
    internal class TableMetadata
    {
        private readonly ItemList<ColumnInfo> columns = new ItemList<ColumnInfo>();

        public TableMetadata()
        {
        }

        public TableMetadata(ColumnInfo[] infos)
        {
            if (infos != null) foreach (ColumnInfo info in infos) columns.Add(info);
        }

        public void p(ColumnInfo info) { columns.Add(info); }

        /// <summary>True when the table has the column (by name, or by the alias given).</summary>
        public bool p(string columnName, string alias) { return W(columnName, alias) > -1; }

        public ColumnInfo[] g() { return columns.ToArray(); }

        /// <summary>The number of columns.</summary>
        public int V() { return columns.Count; }

        public string V(int index) { return columns.ItemAt(index).GetColumnName(); }

        public ColumnInfo Q(int index) { return columns.ItemAt(index); }

        /// <summary>The column (by name, or by the alias given), or null.</summary>
        public ColumnInfo Q(string columnName, string alias)
        {
            int index = W(columnName, alias);
            return index < 0 ? null : columns.ItemAt(index);
        }

        /// <summary>The position of the column, or -1.</summary>
        public int W(string columnName, string alias)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                string name = columns.ItemAt(i).GetColumnName();
                if (string.Equals(name, columnName, StringComparison.OrdinalIgnoreCase) || (alias != null && string.Equals(name, alias, StringComparison.OrdinalIgnoreCase)))
                {
                    return i;
                }
            }
            return -1;
        }

        public ColumnInfo W(string columnName)
        {
            int index = W(columnName, null);
            return index < 0 ? null : columns.ItemAt(index);
        }

        /// <summary>An extra-info value of the column, or null.</summary>
        public string rd(string columnName, string infoName)
        {
            ColumnInfo info = W(columnName);
            return info == null ? null : info.GetExtraInfo(infoName);
        }
    }
}
