using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Statement and column lookups of the operations.
    /// </summary>
    internal static class StatementHelper
    {
        /// <summary>The request has a connection to list tables on.</summary>
        public static bool HasConnection(IRequestContext context)
        {
            return context.GetObject("connection") is ConnectionAdapter;
        }

        /// <summary>
        /// A statement whose rows must be fetched first: one with a WHERE clause that is not a
        /// plain RowId condition.
        /// </summary>
        public static bool NeedsRowFetch(SqlStatement statement)
        {
            return statement != null && statement.GetCriteria() != null && FindEqualsValue(statement.GetCriteria(), ExcelOperationBase.RowIdColumn, false) == null;
        }

        /// <summary>
        /// The value side of a "column = value" condition on the given column, or null. It is
        /// found as the whole condition or, when nested is set, inside AND conditions too.
        /// </summary>
        public static SqlExpression FindEqualsValue(SqlExpression criteria, string column, bool nested)
        {
            SqlCriteria single = criteria as SqlCriteria;
            if (single != null)
            {
                if (single.GetOperator() == ComparisonType.EQUAL && single.GetLeft() is SqlColumn &&
                    ConnectionUtils.EqualsIgnoreCase(((SqlColumn)single.GetLeft()).GetColumnName(), column) && single.GetRight() is SqlValueExpression)
                {
                    return single.GetRight();
                }
                return null;
            }
            SqlCondition both = criteria as SqlCondition;
            if (nested && both != null && both.GetLogicOp() == SqlLogicalOperator.And)
            {
                return FindEqualsValue(both.GetLeft(), column, true) ?? FindEqualsValue(both.GetRight(), column, true);
            }
            return null;
        }

        /// <summary>
        /// The SELECT that fetches the rows a statement changes: their RowId and, for each column
        /// the statement sets, the new value under the column's name.
        /// </summary>
        public static string BuildRowSelect(SqlStatement statement)
        {
            System.Text.StringBuilder sql = new System.Text.StringBuilder("SELECT [" + ExcelOperationBase.RowIdColumn + "]");
            if (statement.GetColumns() != null)
            {
                foreach (SqlColumn column in statement.GetColumns())
                {
                    SqlExpression value = column.GetValueExpr();
                    sql.Append(", ").Append(value == null ? "[" + column.GetColumnName() + "]" : value.ToString()).Append(" AS [").Append(column.GetColumnName()).Append("]");
                }
            }
            sql.Append(" FROM [").Append(statement.GetTableName()).Append("]");
            if (statement.GetCriteria() != null) sql.Append(" WHERE ").Append(statement.GetCriteria());
            return sql.ToString();
        }

        public static ColumnInfo[] GetColumns(ConnectionAdapter connection, string table)
        {
            return connection.GetColumns(null, null, table);
        }

        public static TableSchema GetTableSchema(ConnectionAdapter connection, string catalog, string schema, string table)
        {
            return new TableSchema(connection.GetColumns(catalog, schema, table));
        }
    }
}
