using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// The tables of a metadata lookup by name (case-insensitive), with their extra infos
    /// (internaltablename, basetemplate, isversionview...).
    /// </summary>
    internal class ISchemaRecord
    {
        private readonly Dictionary<string, TableInfo> tables = new Dictionary<string, TableInfo>(StringComparer.OrdinalIgnoreCase);

        public ISchemaRecord(TableInfo[] tableInfos)
        {
            if (tableInfos != null)
            {
                foreach (TableInfo table in tableInfos)
                {
                    if (table != null && table.GetTableName() != null && !tables.ContainsKey(table.GetTableName()))
                    {
                        tables.Add(table.GetTableName(), table);
                    }
                }
            }
        }

        /// <summary>Whether the table is known.</summary>
        public bool ContainsTable(string tableName)
        {
            return tableName != null && tables.ContainsKey(tableName);
        }

        /// <summary>An extra info of the table, or null.</summary>
        public string GetExtraInfo(string tableName, string infoName)
        {
            TableInfo table;
            return tableName != null && tables.TryGetValue(tableName, out table) ? table.GetExtraInfo(infoName) : null;
        }
    }
}
