using System.Collections.Generic;
using EvdeFen.Sql;

namespace DevOpsConnector
{
    /// <summary>
    /// The names this part reads the statement tree by where the tree holds the data under
    /// another name: the PIVOT parts, the OVER clause lists, a table's name parts, the procedure
    /// of a CALL, a copy of a parser, and a table-valued function written back as SQL.
    /// </summary>
    internal static class SqlTreeExtensions
    {
        /// <summary>The aggregate of a PIVOT (the value column).</summary>
        public static SqlColumn GetValueColumn(this SqlPIVOT pivot) { return pivot.GetAggregate(); }

        /// <summary>The FOR column of a PIVOT.</summary>
        public static SqlColumn GetPivotColumn(this SqlPIVOT pivot) { return pivot.GetForColumn(); }

        /// <summary>The IN list of a PIVOT.</summary>
        public static SqlExpression[] GetColumnList(this SqlPIVOT pivot)
        {
            SqlCollection<SqlColumn> columns = pivot.GetInColumns();
            SqlExpression[] list = new SqlExpression[columns == null ? 0 : columns.Size()];
            for (int i = 0; i < list.Length; i++)
            {
                list[i] = columns.Get(i);
            }
            return list;
        }

        public static SqlCollection<SqlExpression> GetPartitionClause(this SqlOverClause over) { return over.GetPartitionBy(); }

        public static SqlCollection<SqlOrderSpec> GetOrderClause(this SqlOverClause over) { return over.GetOrderBy(); }

        /// <summary>The table's name as the views and metadata key it (the name without catalog or schema).</summary>
        public static string GetValidName(this SqlTable table) { return table.GetName(); }

        /// <summary>The catalog, schema and name that are given, in that order.</summary>
        public static string[] GetParts(this SqlTable table)
        {
            List<string> parts = new List<string>();
            foreach (string part in new[] { table.GetCatalog(), table.GetSchema(), table.GetName() })
            {
                if (!string.IsNullOrEmpty(part))
                {
                    parts.Add(part);
                }
            }
            return parts.ToArray();
        }

        /// <summary>
        /// The FROM tables of an UPDATE; the parser reads UPDATE without a FROM list, so none.
        /// </summary>
        public static SqlCollection<SqlTable> GetFromClause(this SqlUpdateStatement update) { return new SqlCollection<SqlTable>(); }

        public static string GetSPName(this SqlCallSPStatement call) { return call.GetProcedureName(); }

        public static SqlParser CloneInternal(this SqlParser parser) { return (SqlParser)parser.Clone(); }

        /// <summary>A table-valued function as SQL text.</summary>
        public static string BuildTableValueFunction(this SqlBuilder builder, SqlFormulaColumn function)
        {
            return function == null ? "" : builder.BuildExpression(function);
        }
    }
}
