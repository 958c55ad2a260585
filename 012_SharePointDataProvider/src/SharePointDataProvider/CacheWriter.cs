using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// Metadata lookups the operations share: a table's columns and record, the value a WHERE
    /// clause or a SET list gives a column, and which table types a listing asks for.
    /// </summary>
    internal static class CacheWriter
    {
        /// <summary>The columns of the table.</summary>
        public static ColumnInfo[] O(IDataConnection connection, string catalog, string schema, string table)
        {
            return connection.GetColumns(catalog, schema, table);
        }

        public static ColumnInfo[] B(IDataConnection connection, string table)
        {
            return connection.GetColumns(null, null, table);
        }

        /// <summary>The columns of the table, looked up by name and alias.</summary>
        public static ColumnCache F(IDataConnection connection, string table)
        {
            return new ColumnCache(connection.GetColumns(null, null, table));
        }

        /// <summary>The table or view of the context's connection; null when it is not there and
        /// throwIfMissing is false.</summary>
        public static TableInfo F(RequestContext context, string table, bool throwIfMissing)
        {
            return o((IDataConnection)context.GetNamedObject("connection"), null, null, table, true, throwIfMissing);
        }

        public static TableInfo o(IDataConnection connection, string catalog, string schema, string table, bool includeViews, bool throwIfMissing)
        {
            foreach (TableInfo info in connection.GetTables(catalog, schema, table))
            {
                if (StringHelper.EqualsIgnoreCase(info.GetTableName(), table))
                {
                    return info;
                }
            }
            if (includeViews)
            {
                foreach (TableInfo info in connection.GetViews(catalog, schema, table))
                {
                    if (StringHelper.EqualsIgnoreCase(info.GetTableName(), table))
                    {
                        return info;
                    }
                }
            }
            if (throwIfMissing)
            {
                throw ExceptionFactory.Create("500", "The table {0} is not found.", table);
            }
            return null;
        }

        /// <summary>The value the criteria compare the column with by "=", or null.</summary>
        public static string gs(SqlExpression criteria, string column)
        {
            SqlCriteria criterion = criteria as SqlCriteria;
            if (criterion != null)
            {
                if (criterion.GetOperator() == ComparisonType.EQUAL && criterion.GetLeft() is SqlColumn && StringHelper.EqualsIgnoreCase(((SqlColumn)criterion.GetLeft()).GetColumnName(), column))
                {
                    SqlValueExpression value = criterion.GetRight() as SqlValueExpression;
                    return value == null ? null : value.Evaluate().GetValueAsString(null);
                }
                return null;
            }
            SqlCondition condition = criteria as SqlCondition;
            if (condition != null && condition.GetLogicOp() == SqlLogicalOperator.And)
            {
                return gs(condition.GetLeft(), column) ?? gs(condition.GetRight(), column);
            }
            return null;
        }

        /// <summary>The value the SET list gives the column, or null.</summary>
        public static string gc(SqlCollection<SqlColumn> columns, string column)
        {
            for (int i = 0; i < columns.Size(); i++)
            {
                SqlColumn setColumn = columns.Get(i);
                if (StringHelper.EqualsIgnoreCase(setColumn.GetColumnName(), column))
                {
                    return setColumn.GetValueExpr() == null ? null : setColumn.GetValueExpr().Evaluate().GetValueAsString(null);
                }
            }
            return null;
        }

        /// <summary>Fills the request settings with the connection's other settings (proxy,
        /// firewall, SSL, timeout, log): the ones the settings do not hold yet.</summary>
        public static void g(ConnectionParameters settings, IDataConnection connection)
        {
            foreach (string name in connection.ListConnectionPropertyNames())
            {
                if (settings.GetValue(name) == null)
                {
                    settings.SetValue(name, connection.GetConnectionProperty(name));
                }
            }
        }

        /// <summary>Whether the listing asks for tables (no TableType, or TABLE among them).</summary>
        public static bool gr(RequestContext context)
        {
            return AsksFor(context, "TABLE");
        }

        /// <summary>Whether the listing asks for views.</summary>
        public static bool gi(RequestContext context)
        {
            return AsksFor(context, "VIEW");
        }

        private static bool AsksFor(RequestContext context, string type)
        {
            int count = context.mH("TableType");
            if (count == 0)
            {
                return true;
            }
            for (int i = 0; i < count; i++)
            {
                if (StringHelper.EqualsIgnoreCase(context.aJ("TableType", i), type))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
