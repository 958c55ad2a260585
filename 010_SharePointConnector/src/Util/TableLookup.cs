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
        /// <summary>The connection properties the request set-up reads under other names (proxy_server, firewall_server, sslcert, ...).</summary>
        private static readonly string[,] RequestNames = {
            { "proxyserver", "proxy_server" }, { "proxyport", "proxy_port" }, { "proxyautodetect", "proxy_auto" }, { "proxyuser", "proxy_user" },
            { "proxypassword", "proxy_password" }, { "proxyauthscheme", "proxy_authscheme" }, { "proxyssltype", "proxy_ssltype" }, { "proxyexceptions", "proxy_exceptions" },
            { "firewallserver", "firewall_server" }, { "firewallport", "firewall_port" }, { "firewalluser", "firewall_user" }, { "firewallpassword", "firewall_password" },
            { "firewalltype", "firewall_type" }, { "sslservercert", "sslcert" } };

        /// <summary>
        /// Copies every connection property that has a value onto the item, keeping the attributes
        /// the item already holds; the proxy, firewall and server certificate settings also go under
        /// the names the request set-up reads.
        /// </summary>
        public static void b(RSBItem item, IDataConnection connection)
        {
            // A connection value only fills an attribute the item lacks or holds empty, so a
            // setting already on the item wins; empty connection values are never copied.
            foreach (string name in connection.ListConnectionPropertyNames())
            {
                string value = connection.GetConnectionProperty(name);
                if (!string.IsNullOrEmpty(value) && string.IsNullOrEmpty(item.GetAttr(name)))
                {
                    item.SetAttr(name, value);
                }
            }
            // Second pass under the request names: a "proxyport" of "8080" also becomes
            // "proxy_port", unless the item already holds "proxy_port". The check is on the
            // request name, not the connection name.
            for (int i = 0; i < RequestNames.GetLength(0); i++)
            {
                string value = connection.GetConnectionProperty(RequestNames[i, 0]);
                if (!string.IsNullOrEmpty(value) && string.IsNullOrEmpty(item.GetAttr(RequestNames[i, 1])))
                {
                    item.SetAttr(RequestNames[i, 1], value);
                }
            }
        }

        /// <summary>
        /// Same as b; both names stay in use.
        /// </summary>
        public static void ApplyDefaults(RSBItem item, IDataConnection connection)
        {
            b(item, connection);
        }

        public static void SetConnectionProperties(RSBItem item, IDataConnection connection)
        {
            b(item, connection);
        }

        /// <summary>
        /// The connection is stored in the context under "connection". If nothing is stored there,
        /// the cast yields null and the caller's first call on it throws NullReferenceException.
        /// </summary>
        private static IDataConnection Connection(RSBContext context)
        {
            return (IDataConnection)context.GetObject("connection");
        }

        /// <summary>The table's metadata, or null (or a fault, with required) when it is unknown.</summary>
        public static TableInfo F(RSBContext context, string tableName, bool required)
        {
            // Catalog and schema are left null. When several tables match, only the first one
            // returned is used.
            TableInfo[] tables = Connection(context).GetTables(null, null, tableName);
            if (tables != null && tables.Length > 0)
            {
                return tables[0];
            }
            if (required)
            {
                // Only with required does a missing table become a "404" fault; otherwise callers
                // must handle null.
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
            // views selects GetViews instead of GetTables. Otherwise the rules are those of F,
            // including the "404" when required.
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
            // Catalog and schema are null, as in F.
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
            // "as" makes a non-parser object under "query" count as no query, so the id falls back
            // to "".
            SqlParser query = context.GetObject("query") as SqlParser;
            // A "tablename" attribute on the item takes precedence over the table the statement
            // names.
            string table = item.GetAttr("tablename") ?? (query == null ? "" : query.GetStatement().GetTableName());
            string text = query == null ? "" : query.GetOriginal();
            // "X8" gives eight hex digits, and a negative hash prints as two's complement: "Lists"
            // with hash -1 gives "Lists-FFFFFFFF". String hash codes can differ between processes,
            // so the id only holds within one process. Two statements whose hashes are equal share
            // an id.
            return (table ?? "") + "-" + (text ?? "").GetHashCode().ToString("X8");
        }

        /// <summary>True while the request may go on (it has not been cancelled).</summary>
        public static bool UD(RSBContext context)
        {
            // Only a boxed true counts as cancelled; a missing or non-bool value lets the request
            // go on.
            object cancelled = context.GetObject("cancelled");
            return !(cancelled is bool && (bool)cancelled);
        }

        /// <summary>The query string ("?a=1&amp;b=2") of the parameters; "" for none.</summary>
        public static string UQ(StringList<NameValuePair> parameters)
        {
            StringBuilder text = new StringBuilder();
            foreach (NameValuePair pair in parameters)
            {
                // Both sides are percent-encoded. The first pair opens with "?" and later ones
                // join with "&", so two pairs give "?a=1&b=2". A null second value is written as
                // empty.
                text.Append(text.Length == 0 ? "?" : "&").Append(Uri.EscapeDataString(pair.P)).Append('=').Append(Uri.EscapeDataString(pair.o ?? ""));
            }
            return text.ToString();
        }

        /// <summary>"name=value;name=value" as a map.</summary>
        public static HeaderMap g(string text)
        {
            HeaderMap map = new HeaderMap();
            foreach (string pair in StringUtil.Split(text, ";"))
            {
                int eq = pair.IndexOf('=');
                // eq > 0 drops parts with no "=" or an empty name. The split is at the first "=",
                // so "a=1;b=x=y;c" keeps a→"1" and b→"x=y" and drops c.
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
                // Only the column on the left is matched: "col = 5" gives "5", but "5 = col" gives
                // null. The name comparison ignores case.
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
                // Under AND either side fixes the value, and the left side wins: "a = 1 AND a = 2"
                // gives "1". OR and other joins give null.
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
                // Any other operator comes back as its enum member name, not an SQL symbol.
                default: return comparison.ToString();
            }
        }
        public static SharePointConnector.ColumnSet e(RSSBus.RSBContext arg0, string arg1)
        {
            throw new System.NotImplementedException("TableLookup.e");
        }

        public static void e(SharePointConnector.HeaderMap arg0, SharePointConnector.ItemList arg1, SharePointConnector.HeaderMap arg2)
        {
            throw new System.NotImplementedException("TableLookup.e");
        }

        public static EvdeFen.Sql.ColumnInfo J(string arg0, SharePointConnector.ColumnSet arg1)
        {
            throw new System.NotImplementedException("TableLookup.J");
        }

        public static bool K(EvdeFen.Sql.SqlCriteria arg0, SharePointConnector.ResolvedValue arg1, SharePointConnector.ResolvedValue arg2, SharePointConnector.ColumnSet arg3, EvdeFen.Sql.ComparisonType arg4, string arg5)
        {
            throw new System.NotImplementedException("TableLookup.K");
        }

        public static string LH(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> arg0, string arg1)
        {
            throw new System.NotImplementedException("TableLookup.LH");
        }

        public static object LP(object arg0, string arg1)
        {
            throw new System.NotImplementedException("TableLookup.LP");
        }

        public static void Q(SharePointConnector.HeaderMap arg0, SharePointConnector.ColumnSet arg1, EvdeFen.Sql.SqlStatement arg2, SharePointConnector.HeaderMap arg3, string arg4)
        {
            throw new System.NotImplementedException("TableLookup.Q");
        }

        public static void TransformApiKey(RSSBus.RSBItem arg0, EvdeFen.Sql.IDataConnection arg1)
        {
            throw new System.NotImplementedException("TableLookup.TransformApiKey");
        }

        public static SharePointConnector.HttpRequestConfig UB(SharePointConnector.ConnectionInfo arg0)
        {
            throw new System.NotImplementedException("TableLookup.UB");
        }

        public static string WriteSchemaFileContent(EvdeFen.Sql.TableInfo arg0, EvdeFen.Sql.ColumnInfo[] arg1, RSSBus.RSBItem arg2, string arg3, string arg4, string arg5, string arg6, string arg7, bool arg8)
        {
            throw new System.NotImplementedException("TableLookup.WriteSchemaFileContent");
        }

        /// <summary>What a side of a condition names: a column (Form), a literal (It), or a parameter (tE).</summary>
        public enum OperandKind
        {
            Form,
            It,
            tE
        }

        public static void y(object arg0, string arg1, object arg2)
        {
            throw new System.NotImplementedException("TableLookup.y");
        }
    }
}
