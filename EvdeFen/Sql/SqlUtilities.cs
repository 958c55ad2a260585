using System;
using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// Helpers over statements and names that several providers share: the tables a statement
    /// reads, no-table / temp / deleted table names, parameters, constant columns.
    /// </summary>
    public static class SqlUtilities
    {
        /// <summary>
        /// Suffix of the temporary table that stands beside a table (Issues#TEMP).
        /// </summary>
        public const string TEMP_TABLE_SUFFIX = "#TEMP";

        private const string DELETED_TABLE_SUFFIX = "_deleted";

        /// <summary>
        /// True for a query without a real table: no name, or the DUMMY / #DUMMY placeholder.
        /// </summary>
        public static bool IsNoTable(string tableName)
        {
            return string.IsNullOrEmpty(tableName)
                || string.Equals(tableName, "#DUMMY", StringComparison.OrdinalIgnoreCase)
                || string.Equals(tableName, "DUMMY", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsTempTable(string tableName)
        {
            return tableName != null && tableName.EndsWith(TEMP_TABLE_SUFFIX, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True for the name of the table that lists a table's deleted rows (Name_deleted).
        /// </summary>
        public static bool IsDeletedTable(string tableName)
        {
            return tableName != null && tableName.Length > DELETED_TABLE_SUFFIX.Length && tableName.EndsWith(DELETED_TABLE_SUFFIX, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The temp table that stands beside a table: same catalog and schema, name + #TEMP.
        /// </summary>
        public static SqlTable BuildTempTable(SqlTable table)
        {
            return new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName() + TEMP_TABLE_SUFFIX);
        }

        /// <summary>
        /// The named tables a statement reads or writes, each once, in the order met: FROM items
        /// with their joins, nested joins and nested queries, sub-queries in the columns and
        /// conditions, and the target of INSERT/UPDATE/DELETE.
        /// </summary>
        public static SqlCollection<SqlTable> GetSourceTables(SqlStatement statement)
        {
            SqlCollection<SqlTable> tables = new SqlCollection<SqlTable>();
            if (statement == null)
            {
                return tables;
            }
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            SqlTreeWalker.Walk(statement, new HashSet<object>(), node =>
            {
                SqlTable table = node as SqlTable;
                if (table != null && table.IsSourceTable() && !IsNoTable(table.GetName()) && seen.Add(table.GetFullName()))
                {
                    tables.Add(table);
                }
            }, field => field.DeclaringType == typeof(SqlColumn) && field.Name == "table");
            return tables;
        }

        /// <summary>
        /// The FROM items of a query as the matcher shapes them: each item (and each joined item)
        /// it accepts is added as the matcher creates it; an item it unwinds is skipped and its
        /// inner items (nested join, nested query's FROM) are walked instead.
        /// </summary>
        public static SqlCollection<SqlTable> GetTables(SqlStatement statement, ITableMatch matcher)
        {
            SqlCollection<SqlTable> result = new SqlCollection<SqlTable>();
            SqlQueryStatement query = statement as SqlQueryStatement;
            if (query == null)
            {
                if (statement != null && statement.GetTable() != null && matcher.Accept(statement.GetTable(), TablePartType.SimpleTable))
                {
                    result.Add(matcher.Create(statement.GetTable(), TablePartType.SimpleTable));
                }
                return result;
            }
            foreach (SqlTable table in query.GetTables())
            {
                Collect(table, matcher, result, false);
            }
            return result;
        }

        private static void Collect(SqlTable table, ITableMatch matcher, SqlCollection<SqlTable> result, bool joined)
        {
            for (SqlTable current = table; current != null; current = current.GetJoin() == null ? null : current.GetJoin().GetTable())
            {
                TablePartType type = PartType(current, joined || current != table);
                if (matcher.Unwind(current, type))
                {
                    if (current.GetNestedJoin() != null)
                    {
                        Collect(current.GetNestedJoin(), matcher, result, false);
                    }
                    else if (current.GetQuery() != null)
                    {
                        foreach (SqlTable inner in current.GetQuery().GetTables())
                        {
                            Collect(inner, matcher, result, false);
                        }
                    }
                }
                else if (matcher.Accept(current, type))
                {
                    result.Add(matcher.Create(current, type));
                }
            }
        }

        private static TablePartType PartType(SqlTable table, bool joined)
        {
            if (table.GetPivot() != null)
            {
                return TablePartType.Pivot;
            }
            if (table.GetNestedJoin() != null)
            {
                return TablePartType.NestedJoin;
            }
            if (table.GetQuery() != null)
            {
                return TablePartType.NestedQuery;
            }
            if (table.GetTableValueFunction() != null)
            {
                return TablePartType.TVF;
            }
            if (table.GetCrossApply() != null)
            {
                return TablePartType.CrossApply;
            }
            return joined ? TablePartType.JoinPart : TablePartType.SimpleTable;
        }

        /// <summary>
        /// Adds the statement's parameters to the list as QueryParameters (name and bound value,
        /// the name once each), in text order.
        /// </summary>
        public static void CollectParameters(SqlStatement statement, IList<QueryParameter> parameters)
        {
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (SqlValueExpression parameter in statement.GetParameterList())
            {
                if (!parameter.IsParameter() || (!parameter.IsAnonymousParameter() && !names.Add(QueryParameter.Bare(parameter.GetParameterName()))))
                {
                    continue;
                }
                SqlValue value = parameter.GetParameterValue();
                parameters.Add(new QueryParameter(parameter.GetParameterName(), parameter.GetParameterDataType(), value == null ? null : value.GetOriginalValue()));
            }
        }

        /// <summary>
        /// Adds to result each element the comparer matches (CompareTo gives 0).
        /// </summary>
        public static void FetchElement<T>(SqlCollection<T> source, SqlCollection<T> result, ISqlElementComparable<T> comparer) where T : ISqlElement
        {
            foreach (T element in source)
            {
                if (comparer.CompareTo(element) == 0)
                {
                    result.Add(element);
                }
            }
        }

        /// <summary>
        /// The plain value of a SqlValue: null for NULL, else the value it holds.
        /// </summary>
        public static object GetObjectFromSqlValue(SqlValue value)
        {
            return value == null || value.IsNull() ? null : value.GetOriginalValue();
        }

        /// <summary>
        /// True when a select item needs no table: a constant, or an operation, CASE or function
        /// over constants only.
        /// </summary>
        public static bool IsConstantColumn(SqlColumn column)
        {
            if (column is SqlConstantColumn)
            {
                return true;
            }
            if (column is SqlGeneralColumn || column is SqlWildcardColumn || column is SqlSubQueryColumn)
            {
                return false;
            }
            bool constant = true;
            SqlTreeWalker.Walk(column is SqlOperationColumn ? column.GetExpr() : column, new HashSet<object>(), node =>
            {
                if (node is SqlGeneralColumn || node is SqlWildcardColumn || node is SqlSubQueryExpression)
                {
                    constant = false;
                }
            });
            return constant;
        }

        /// <summary>
        /// The java.sql.Types code of a SQL type name (BIT -7, TINYINT -6, SMALLINT 5, INTEGER 4,
        /// BIGINT -5, REAL 7, FLOAT 6, DOUBLE 8, NUMERIC 2, DECIMAL 3, CHAR 1, VARCHAR 12,
        /// LONGVARCHAR -1, DATE 91, TIME 92, TIMESTAMP 93, BINARY -2, VARBINARY -3,
        /// LONGVARBINARY -4, BOOLEAN 16, CLOB 2005, BLOB 2004, NCHAR -15, NVARCHAR -9); 1111
        /// (OTHER) for an unknown name.
        /// </summary>
        public static int GetTypeCode(string dataType)
        {
            string name = (dataType ?? "").Trim().ToUpperInvariant();
            int paren = name.IndexOf('(');
            if (paren >= 0)
            {
                name = name.Substring(0, paren).Trim();
            }
            switch (name)
            {
                case "BIT": return -7;
                case "TINYINT": return -6;
                case "SMALLINT": return 5;
                case "INT":
                case "INTEGER": return 4;
                case "BIGINT": return -5;
                case "REAL": return 7;
                case "FLOAT": return 6;
                case "DOUBLE":
                case "DOUBLE PRECISION": return 8;
                case "NUMERIC": return 2;
                case "DECIMAL": return 3;
                case "CHAR": return 1;
                case "VARCHAR":
                case "STRING":
                case "TEXT": return 12;
                case "LONGVARCHAR": return -1;
                case "NCHAR": return -15;
                case "NVARCHAR": return -9;
                case "DATE": return 91;
                case "TIME": return 92;
                case "DATETIME":
                case "TIMESTAMP": return 93;
                case "BINARY": return -2;
                case "VARBINARY": return -3;
                case "LONGVARBINARY": return -4;
                case "BOOL":
                case "BOOLEAN": return 16;
                case "CLOB": return 2005;
                case "BLOB": return 2004;
                default: return 1111;
            }
        }

        /// <summary>
        /// Checks what the grammar cannot: an ORDER BY position must name a select item, two FROM
        /// items may not share an alias, and with GROUP BY every plain column of the select list
        /// must be grouped. Throws DataAccessException otherwise.
        /// </summary>
        public static void CheckQuerySemantic(SqlQueryStatement query)
        {
            if (query == null || query is SqlSelectUnionStatement)
            {
                return;
            }
            foreach (SqlOrderSpec spec in query.GetOrderBy())
            {
                SqlValueExpression position = spec.GetExpr() as SqlValueExpression;
                if (position != null && !position.IsParameter() && position.GetValue().GetValueType() == SqlValueType.NUMBER)
                {
                    int index = position.GetValue().GetValueAsInt();
                    if (index < 1 || (index > query.GetColumns().Size() && !query.IsAsteriskQuery()))
                    {
                        throw new DataAccessException("Semantic", "ORDER BY position " + index + " is not in the select list.");
                    }
                }
            }
            HashSet<string> aliases = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (SqlTable table in GetTables(query, new AllTables()))
            {
                if (table.GetAlias() != null && !aliases.Add(table.GetAlias()))
                {
                    throw new DataAccessException("Semantic", "The table alias '" + table.GetAlias() + "' is used more than once.");
                }
            }
            if (query.GetGroupBy().Size() > 0)
            {
                foreach (SqlColumn column in query.GetColumns())
                {
                    SqlGeneralColumn plain = column as SqlGeneralColumn;
                    if (plain != null && !IsGrouped(plain, query.GetGroupBy()))
                    {
                        throw new DataAccessException("Semantic", "Column '" + plain.GetColumnName() + "' is neither grouped nor aggregated.");
                    }
                }
            }
        }

        private static bool IsGrouped(SqlGeneralColumn column, SqlCollection<SqlExpression> groupBy)
        {
            foreach (SqlExpression expr in groupBy)
            {
                SqlColumn grouped = expr as SqlColumn;
                if (grouped != null && (string.Equals(grouped.GetColumnName(), column.GetColumnName(), StringComparison.OrdinalIgnoreCase) || string.Equals(grouped.GetColumnName(), column.GetAlias(), StringComparison.OrdinalIgnoreCase)))
                {
                    return true;
                }
            }
            return false;
        }

        private sealed class AllTables : ITableMatch
        {
            public SqlTable Create(SqlTable t, TablePartType type)
            {
                return t;
            }

            public bool Accept(SqlTable t, TablePartType type)
            {
                return true;
            }

            public bool Unwind(SqlTable t, TablePartType type)
            {
                return false;
            }
        }
    }
}
