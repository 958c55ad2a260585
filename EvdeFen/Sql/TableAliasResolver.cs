using System;
using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// The ResolveTableAlias rule: each column reference of a query is tied to the FROM item
    /// it reads (found by alias or name), and an unqualified column of a one-table query to
    /// that table. Sub-queries resolve against their own FROM items first, then the outer ones.
    /// </summary>
    internal sealed class TableAliasResolver : SqlModifier
    {
        /// <summary>
        /// One scope for each statement being walked, innermost last; Modify pushes and pops them.
        /// </summary>
        private readonly List<List<SqlTable>> scopes = new List<List<SqlTable>>();

        protected override bool Modify(SqlStatement statement)
        {
            List<SqlTable> scope = new List<SqlTable>();
            SqlQueryStatement query = statement as SqlQueryStatement;
            // A union does not collect its tables here and falls to the one-table rule below. A
            // cache statement adds no table.
            if (query != null && !(query is SqlSelectUnionStatement))
            {
                foreach (SqlTable table in query.GetTables())
                {
                    Collect(table, scope);
                }
            }
            else if (statement.GetTable() != null && !(statement is SqlCacheStatement))
            {
                scope.Add(statement.GetTable());
            }
            scopes.Add(scope);
            try
            {
                return base.Modify(statement);
            }
            finally
            {
                // Popped in finally so the stack stays balanced when the walk throws.
                scopes.RemoveAt(scopes.Count - 1);
            }
        }

        private static void Collect(SqlTable table, List<SqlTable> scope)
        {
            // Follows the join chain. A nested join is walked in its place, and the table holding
            // it is not added.
            for (SqlTable current = table; current != null; current = current.GetJoin() == null ? null : current.GetJoin().GetTable())
            {
                if (current.GetNestedJoin() != null)
                {
                    Collect(current.GetNestedJoin(), scope);
                }
                else
                {
                    scope.Add(current);
                }
            }
        }

        protected override SqlColumn Visit(SqlColumn column)
        {
            if (column is SqlGeneralColumn || column is SqlWildcardColumn)
            {
                SqlTable resolved = Resolve(column.GetTable());
                if (resolved != null)
                {
                    column.SetTable(resolved);
                }
            }
            return base.Visit(column);
        }

        private SqlTable Resolve(SqlTable qualifier)
        {
            for (int i = scopes.Count - 1; i >= 0; i--)
            {
                List<SqlTable> scope = scopes[i];
                // An unqualified column binds only to a scope of exactly one table. Two or more
                // tables stop the search unresolved, and an empty scope passes the search outward.
                // Example: in a sub-query over a and b the column stays unresolved even when the
                // outer query reads one table.
                if (qualifier == null)
                {
                    if (scope.Count == 1)
                    {
                        return scope[0];
                    }
                    if (scope.Count > 1)
                    {
                        return null;
                    }
                    continue;
                }
                foreach (SqlTable table in scope)
                {
                    if (Names(table, qualifier))
                    {
                        return table;
                    }
                }
            }
            return null;
        }

        private static bool Names(SqlTable table, SqlTable qualifier)
        {
            // With a schema, both name and schema must match and aliases are ignored. Without one,
            // the alias matches, and the bare name only for a table without alias: with FROM
            // orders o, o.id resolves and orders.id does not.
            if (!string.IsNullOrEmpty(qualifier.GetSchema()))
            {
                return string.Equals(qualifier.GetName(), table.GetName(), StringComparison.OrdinalIgnoreCase)
                    && string.Equals(qualifier.GetSchema(), table.GetSchema(), StringComparison.OrdinalIgnoreCase);
            }
            return string.Equals(qualifier.GetName(), table.GetAlias(), StringComparison.OrdinalIgnoreCase)
                || (!table.HasAlias() && string.Equals(qualifier.GetName(), table.GetName(), StringComparison.OrdinalIgnoreCase));
        }
    }
}
