using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Metadata and statement helpers of the operations: the columns and tables the connection
    /// describes, the values a WHERE clause gives its pseudo columns, and the text forms of types,
    /// orders and operators.
    /// </summary>
    internal static class ConnectionStringParser2
    {
        /// <summary>The columns of the table as the connection describes them.</summary>
        public static TableMetadata Z(IDataConnection connection, string tableName)
        {
            return new TableMetadata(M(connection, null, null, tableName));
        }

        public static TableMetadata GetTableInformation(IDataConnection connection, string tableName)
        {
            return Z(connection, tableName);
        }

        public static TableMetadata V(CommandContext context, string tableName)
        {
            return Z((IDataConnection)context.GetObject("connection"), tableName);
        }

        public static TableMetadata p(IDataConnection connection, string catalog, string schema, string tableName)
        {
            return new TableMetadata(M(connection, catalog, schema, tableName));
        }

        public static ColumnInfo[] j(IDataConnection connection, string tableName)
        {
            return M(connection, null, null, tableName);
        }

        public static ColumnInfo[] M(IDataConnection connection, string catalog, string schema, string tableName)
        {
            return connection.GetColumns(catalog, schema, tableName) ?? new ColumnInfo[0];
        }

        /// <summary>The table, or null when the connection does not list it.</summary>
        public static TableInfo O(IDataConnection connection, string catalog, string schema, string tableName, bool includeViews, bool throwIfMissing)
        {
            TableInfo[] tables = connection.GetTables(catalog, schema, tableName) ?? new TableInfo[0];
            foreach (TableInfo table in tables)
            {
                if (string.Equals(table.GetTableName(), tableName, StringComparison.OrdinalIgnoreCase)) return table;
            }
            if (includeViews)
            {
                foreach (TableInfo view in connection.GetViews(catalog, schema, tableName) ?? new TableInfo[0])
                {
                    if (string.Equals(view.GetTableName(), tableName, StringComparison.OrdinalIgnoreCase)) return view;
                }
            }
            if (throwIfMissing) throw new ApiException("TableNotFound", "The table " + tableName + " was not found.");
            return null;
        }

        public static TableInfo n(CommandContext context, string tableName, bool includeViews)
        {
            return O((IDataConnection)context.GetObject("connection"), null, null, tableName, includeViews, false);
        }

        public static ColumnInfo wS(string columnName, TableMetadata metadata)
        {
            ColumnInfo info = metadata == null ? null : metadata.W(columnName);
            if (info == null) throw new ApiException("ColumnNotFound", "The column " + columnName + " was not found.");
            return info;
        }

        public static ColumnInfo GetColumnInfo(string columnName, TableMetadata metadata)
        {
            return wS(columnName, metadata);
        }

        /// <summary>
        /// The value a WHERE condition gives the column (Col = 'value'), searched through AND
        /// branches; null when the condition does not name it.
        /// </summary>
        public static string wn(SqlConditionNode condition, string columnName)
        {
            SqlExpression value = p(condition, columnName, false);
            return value == null ? null : value.Evaluate().GetValueAsString(null);
        }

        /// <summary>The right side of Col = value in the condition (through AND branches), or null.</summary>
        public static SqlExpression p(SqlConditionNode condition, string columnName, bool remove)
        {
            if (condition is SqlCondition)
            {
                SqlCondition node = (SqlCondition)condition;
                if (node.GetLogicOp() != SqlLogicalOperator.And) return null;
                return p(node.GetLeft() as SqlConditionNode, columnName, remove) ?? p(node.GetRight() as SqlConditionNode, columnName, remove);
            }
            SqlCriteria criteria = condition as SqlCriteria;
            if (criteria != null && criteria.GetOperator() == ComparisonType.EQUAL)
            {
                SqlColumn column = criteria.GetLeft() as SqlColumn;
                if (column != null && string.Equals(column.GetColumnName(), columnName, StringComparison.OrdinalIgnoreCase))
                {
                    return criteria.GetRight();
                }
            }
            return null;
        }

        /// <summary>
        /// Reads Col op value (or Col IN (values)) into the holders; false when the criteria has
        /// another shape. With metadata, the column must be one of the table's.
        /// </summary>
        public static bool X(SqlCriteria criteria, ColumnRef column, ColumnRef value, TableMetadata metadata, ComparisonType op, string internalNameInfo)
        {
            SqlColumn left = criteria.GetLeft() as SqlColumn;
            if (left == null || left is SqlFormulaColumn) return false;
            ColumnInfo info = metadata == null ? null : metadata.W(left.GetColumnName());
            if (metadata != null && info == null) return false;
            column.Na(info ?? new ColumnInfo(left.GetColumnName(), 16, 0));
            column.mz(left.GetColumnName());
            SqlExpression right = criteria.GetRight();
            if (right is SqlExpressionList)
            {
                SqlExpressionList list = (SqlExpressionList)right;
                List<string> texts = new List<string>();
                foreach (SqlExpression item in list.GetExprList())
                {
                    string text = item.Evaluate().GetValueAsString(null);
                    value.Nr().Add(text);
                    texts.Add(text);
                }
                value.mz(string.Join(",", texts));
                return true;
            }
            if (right == null || right is SqlColumn && !(right is SqlConstantColumn)) return false;
            string single = right.Evaluate().GetValueAsString(null);
            value.mz(single);
            value.Nr().Add(single);
            return true;
        }

        /// <summary>The size attributes of a schema column, each after a space: columnsize, precision and scale.</summary>
        public static string X(int dataType, int columnSize, int precision, int scale)
        {
            return " columnsize=\"" + columnSize + "\"" + (precision > 0 ? " precision=\"" + precision + "\"" : "") + (scale > 0 ? " scale=\"" + scale + "\"" : "");
        }

        /// <summary>The date columns GetDeleted filters on.</summary>
        public static string[] T(IDataConnection connection, SqlTable table, ILogger logger)
        {
            return new string[] { "DeletedDate", "LastModifiedDate", "SystemModstamp" };
        }

        /// <summary>The name a formula column is known by: its alias, else its text.</summary>
        public static string L(SqlFormulaColumn formula)
        {
            return formula.HasAlias() ? formula.GetAlias() : formula.GetColumnName();
        }

        public static object wm(ConnectionStore cache, string key) { return cache == null ? null : cache.NF(key); }

        public static void L(ConnectionStore cache, string key, object value) { if (cache != null) cache.Nt(key, value); }

        /// <summary>Copies the connection settings the login and the calls use into the inputs.</summary>
        public static void S(DataRow2 inputs, IDataConnection connection)
        {
            foreach (string name in new string[] { "user", "password", "securitytoken", "apiversion", "proxyserver", "proxyport", "sslservercert", "timeout", "oauthaccesstoken" })
            {
                if (inputs.GetValue(name) == null && connection.GetConnectionProperty(name) != null)
                {
                    inputs.SetValue(name, connection.GetConnectionProperty(name));
                }
            }
        }

        /// <summary>"name=value;..." settings as a map.</summary>
        public static ColumnMap U(string settings)
        {
            ColumnMap map = new ColumnMap();
            ConnectionStringParser parser = new ConnectionStringParser(settings);
            ConnectionStringPair pair;
            while ((pair = parser.Q()) != null)
            {
                if (pair.w != null) map.L(pair.w, pair.Value);
            }
            return map;
        }

        public static string GetColumnValue(SqlCollection<SqlColumn> columns, string columnName)
        {
            for (int i = 0; columns != null && i < columns.Size(); i++)
            {
                SqlColumn column = columns.Get(i);
                if (string.Equals(column.GetColumnName(), columnName, StringComparison.OrdinalIgnoreCase) && column.GetValueExpr() != null)
                {
                    return column.GetValueExpr().Evaluate().GetValueAsString(null);
                }
            }
            return null;
        }

        /// <summary>True for an INSERT ... SELECT (or another statement that carries a query).</summary>
        public static bool IsBulkStatement(SqlStatement statement)
        {
            SqlXsertStatement xsert = statement as SqlXsertStatement;
            return xsert != null && xsert.GetSelect() != null;
        }

        /// <summary>The name of the index on the column: the primary key or IX_column.</summary>
        public static string KC(ColumnInfo column)
        {
            return column.GetIsKey() ? "PrimaryKey" : "IX_" + column.GetColumnName();
        }

        /// <summary>False when the request lists tables of another catalog or schema than the connection's.</summary>
        public static bool Kh(CommandContext context)
        {
            IDataConnection connection = (IDataConnection)context.GetObject("connection");
            string catalog = context.GetInput("catalogname");
            string schema = context.GetInput("schemaname");
            return (string.IsNullOrEmpty(catalog) || StringUtil.EqualsIgnoreCase(catalog, connection.GetCatalogName()))
                && (string.IsNullOrEmpty(schema) || StringUtil.EqualsIgnoreCase(schema, connection.GetSchemaName()));
        }

        /// <summary>The sort order as the Analytics API's sortBy takes it.</summary>
        public static string KU(SortOrder order) { return order == SortOrder.Desc ? "Desc" : "Asc"; }

        public static string KQ(SqlCondition condition) { return condition.GetLogicOp() == SqlLogicalOperator.Or ? "or" : "and"; }

        /// <summary>The key a paged query keeps its iterator under.</summary>
        public static string wx(CommandContext context, DataRow2 request)
        {
            string id = request.GetValue("iteratorid");
            return string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString("N") : id;
        }

        public static RequestDataType GetDataType(int dataType, RequestDataType fallback)
        {
            return TypeMapper.IsNumeric(dataType) ? RequestDataType.Number : dataType == 16 || dataType == -7 ? RequestDataType.Boolean : fallback;
        }

        /// <summary>Writes the rows into a temporary table of the catalog with the columns given.</summary>
        public static void ReturnRows(ColumnInfo[] columns, TableCatalog catalog, ObjectList<DataRow2> rows)
        {
            catalog.Store(columns, rows);
        }

        /// <summary>The schema script (.rsd) of the table and its columns.</summary>
        public static string Q(TableInfo table, ColumnInfo[] columns, string a, string b, string c, string d, string e, bool readOnly)
        {
            TextBuilder builder = new TextBuilder();
            builder.du("<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://apiscript.com/ns?v1\" xmlns:other=\"http://apiscript.com/ns?v1\">\n");
            builder.du("  <api:info title=\"").du(StringUtil.XmlEscape(table.GetTableName())).du("\" desc=\"").du(StringUtil.XmlEscape(table.GetDescription() ?? "")).du("\"");
            foreach (string name in table.ListExtraInfoNames())
            {
                builder.du(" ").du(name.ToLowerInvariant()).du("=\"").du(StringUtil.XmlEscape(table.GetExtraInfo(name))).du("\"");
            }
            builder.du(">\n");
            foreach (ColumnInfo column in columns)
            {
                builder.du("    <attr name=\"").du(StringUtil.XmlEscape(column.GetColumnName())).du("\" xs:type=\"").du(TypeMapper.b(column.GetDataType())).du("\"");
                builder.du(X(column.GetDataType(), column.GetColumnSize(), column.GetPrecision(), column.GetScale()));
                builder.du(" key=\"").du(column.GetIsKey() ? "true" : "false").du("\" readonly=\"").du(readOnly || column.GetIsReadonly() ? "true" : "false").du("\"");
                foreach (string name in column.ListExtraInfoNames())
                {
                    builder.du(" ").du(name.ToLowerInvariant()).du("=\"").du(StringUtil.XmlEscape(column.GetExtraInfo(name))).du("\"");
                }
                builder.du(" />\n");
            }
            builder.du("  </api:info>\n</api:script>\n");
            return builder.ToString();
        }
    }
}
