using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// The columns of a batch UPDATE fed by a SELECT: bep holds the source table's columns that
    /// the SELECT's WHERE compares (the filter columns), so BatchUpdateHandler can check that
    /// they are keys.
    /// </summary>
    internal class ColumnMapping
    {
        public List<ColumnInfo> bep = new List<ColumnInfo>();

        public ColumnMapping(SchemaTable table, SqlCollection<SqlColumn> selectColumns, SqlCollection<SqlColumn> updateColumns, SqlTable target, ConnectionInfo connection)
        {
            foreach (ColumnInfo column in table.Columns)
            {
                foreach (SqlColumn selected in selectColumns)
                {
                    if (string.Equals(selected.GetColumnName(), column.GetColumnName(), StringComparison.OrdinalIgnoreCase))
                    {
                        bep.Add(column);
                        break;
                    }
                }
            }
        }
    }
}
