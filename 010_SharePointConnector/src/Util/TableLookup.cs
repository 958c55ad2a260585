using System;
using System.Collections.Generic;
using System.Text;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
    /// <summary>
    /// Table, column and connection lookups the operations share: connection settings copied onto
    /// a request item, a table's metadata through the statement's connection, the values a WHERE
    /// clause gives a column.
    /// </summary>
    internal static class TableLookup
    {
        /// <summary>
        /// Copies every connection property that has a value onto the item, keeping the attributes
        /// the item already holds.
        /// </summary>
        public static void b(RSBItem item, IDataConnection connection)
        {
            foreach (string name in connection.ListConnectionPropertyNames())
            {
                string value = connection.GetConnectionProperty(name);
                if (!string.IsNullOrEmpty(value) && string.IsNullOrEmpty(item.GetAttr(name)))
                {
                    item.SetAttr(name, value);
                }
            }
        }

        public static void ApplyDefaults(RSBItem item, IDataConnection connection)
        {
            b(item, connection);
        }

        public static void SetConnectionProperties(RSBItem item, IDataConnection connection)
        {
            b(item, connection);
        }

        private static IDataConnection Connection(RSBContext context)
        {
            return (IDataConnection)context.GetObject("connection");
        }

        /// <summary>The table's metadata, or null (or a fault, with required) when it is unknown.</summary>
        public static TableInfo F(RSBContext context, string tableName, bool required)
        {
            TableInfo[] tables = Connection(context).GetTables(null, null, tableName);
            if (tables != null && tables.Length > 0)
            {
                return tables[0];
            }
            if (required)
            {
                throw new RSBException("404", "The table " + tableName + " was not found.");
            }
            return null;
        }

        public static TableInfo GetTable(RSBContext context, string tableName, bool required)
        {
            return F(context, tableName, required);
        }

        public static TableInfo GetTableInfo(IDataConnection connection, string catalog, string schema, string tableName, bool required, bool views)
        {
            TableInfo[] tables = views ? connection.GetViews(catalog, schema, tableName) : connection.GetTables(catalog, schema, tableName);
            if (tables != null && tables.Length > 0)
            {
                return tables[0];
            }
            if (required)
            {
                throw new RSBException("404", "The table " + tableName + " was not found.");
            }
            return null;
        }

        /// <summary>The table's columns.</summary>
        public static ColumnInfo[] P(RSBContext context, string tableName)
        {
            return Connection(context).GetColumns(null, null, tableName);
        }

        public static ColumnInfo[] V(IDataConnection connection, string tableName)
        {
            return connection.GetColumns(null, null, tableName);
        }

        public static ColumnInfo[] l(IDataConnection connection, string catalog, string schema, string tableName)
        {
            return connection.GetColumns(catalog, schema, tableName);
        }

        public static ColumnInfo[] GetColumnsInfo(IDataConnection connection, string catalog, string schema, string tableName)
        {
            return connection.GetColumns(catalog, schema, tableName);
        }

        /// <summary>
        /// The id the paging state of a query is kept under: the table and the statement text.
        /// </summary>
        public static string Lg(RSBContext context, RSBItem item)
        {
            SqlParser query = context.GetObject("query") as SqlParser;
            string table = item.GetAttr("tablename") ?? (query == null ? "" : query.GetStatement().GetTableName());
            string text = query == null ? "" : query.GetOriginal();
            return (table ?? "") + "-" + (text ?? "").GetHashCode().ToString("X8");
        }

        /// <summary>True while the request may go on (it has not been cancelled).</summary>
        public static bool UD(RSBContext context)
        {
            object cancelled = context.GetObject("cancelled");
            return !(cancelled is bool && (bool)cancelled);
        }

        /// <summary>The query string ("?a=1&amp;b=2") of the parameters; "" for none.</summary>
        public static string UQ(StringList<NameValuePair> parameters)
        {
            StringBuilder text = new StringBuilder();
            foreach (NameValuePair pair in parameters)
            {
                text.Append(text.Length == 0 ? "?" : "&").Append(Uri.EscapeDataString(pair.P)).Append('=').Append(Uri.EscapeDataString(pair.o ?? ""));
            }
            return text.ToString();
        }

        /// <summary>"name=value;name=value" as a map.</summary>
        public static HeaderMap g(string text)
        {
            HeaderMap map = new HeaderMap();
            foreach (string pair in StringUtil.JX(text, ";"))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                {
                    map.D(pair.Substring(0, eq).Trim(), pair.Substring(eq + 1).Trim());
                }
            }
            return map;
        }

        /// <summary>
        /// The value the condition sets the column to with "=", or null when it sets none.
        /// </summary>
        public static string Lx(SqlConditionNode condition, string column)
        {
            SqlCriteria criteria = condition as SqlCriteria;
            if (criteria != null)
            {
                SqlColumn left = criteria.GetLeft() as SqlColumn;
                if (criteria.GetOperator() == ComparisonType.EQUAL && left != null && string.Equals(left.GetColumnName(), column, StringComparison.OrdinalIgnoreCase)
                    && criteria.GetRight() != null && criteria.GetRight().IsEvaluatable())
                {
                    return criteria.GetRight().Evaluate().GetValueAsString(null);
                }
                return null;
            }
            SqlCondition both = condition as SqlCondition;
            if (both != null && both.GetLogicOp() == SqlLogicalOperator.And)
            {
                return Lx(both.GetLeft(), column) ?? Lx(both.GetRight(), column);
            }
            return null;
        }

        /// <summary>The operator as SQL writes it.</summary>
        public static string Ug(ComparisonType comparison)
        {
            switch (comparison)
            {
                case ComparisonType.EQUAL: return "=";
                case ComparisonType.BIGGER: return ">";
                case ComparisonType.BIGGER_EQUAL: return ">=";
                case ComparisonType.SMALLER: return "<";
                case ComparisonType.SMALLER_EQUAL: return "<=";
                default: return comparison.ToString();
            }
        }
    }
}
