using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Helpers over a statement's columns and WHERE clause and a table's metadata.
	/// </summary>
	internal static class ColumnLister {
		/// <summary>
		/// The category of a column's values in a query.
		/// </summary>
		internal enum QueryCategory {
			BYTE_ARRAY
		}

		/// <summary>
		/// The value a WHERE clause gives the column with "column = value", looking through the
		/// conditions joined by AND; null when it gives none.
		/// </summary>
		public static string GetCriteriaValue(SqlConditionNode criteria, string columnName) {
			SqlCriteria single = criteria as SqlCriteria;
			if (single != null) {
				SqlColumn column = single.GetLeft() as SqlColumn;
				if (column != null && single.GetOperator() == ComparisonType.EQUAL
					&& string.Equals(column.GetColumnName(), columnName, StringComparison.OrdinalIgnoreCase)
					&& single.GetRight() != null) {
					return single.GetRight().Evaluate().GetValueAsString(null);
				}
				return null;
			}
			SqlCondition both = criteria as SqlCondition;
			if (both != null && both.GetLogicOp() == SqlLogicalOperator.And) {
				return GetCriteriaValue(both.GetLeft(), columnName) ?? GetCriteriaValue(both.GetRight(), columnName);
			}
			return null;
		}

		public static string Qh(SqlConditionNode criteria, string columnName) {
			return GetCriteriaValue(criteria, columnName);
		}

		/// <summary>
		/// How a column of the type (a DbType number) is written in a JSON body: booleans and
		/// numbers as themselves, anything else as the fallback.
		/// </summary>
		public static ColumnValueType ToValueType(int dataType, ColumnValueType fallback) {
			switch (dataType) {
				case 3:
					return ColumnValueType.Boolean;
				case 2: case 4: case 7: case 8: case 10: case 11: case 12: case 14: case 15: case 18: case 19: case 20: case 21:
					return ColumnValueType.Number;
				default:
					return fallback == ColumnValueType.Default ? ColumnValueType.String : fallback;
			}
		}

		/// <summary>
		/// "name=value;name=value" as a dictionary (names ignore case).
		/// </summary>
		public static ObjectDictionary ParseProperties(string text) {
			ObjectDictionary result = new ObjectDictionary();
			ConnectionStringReader reader = new ConnectionStringReader(text);
			ConnectionStringPair pair;
			while ((pair = reader.ReadNext()) != null) {
				result.Put(pair.Key, pair.Value);
			}
			return result;
		}

		public static string GetStatementName(StatementType type) {
			return type.ToString();
		}

		/// <summary>
		/// Whether the statement's result is the rows it read: a query, or an INSERT, UPDATE or
		/// DELETE of given values (its count comes with its rows). A write that takes its rows
		/// from a SELECT (a batch from a temp table) reports through LastResultInfo instead.
		/// </summary>
		public static bool IsQueryStatement(SqlStatement statement) {
			if (statement is SqlXsertStatement) return ((SqlXsertStatement)statement).GetSelect() == null;
			if (statement is SqlUpdateStatement) return ((SqlUpdateStatement)statement).GetSelect() == null;
			if (statement is SqlDeleteStatement) return ((SqlDeleteStatement)statement).GetSelect() == null;
			return statement is SqlQueryStatement;
		}

		/// <summary>
		/// The columns of the table as the connection lists them.
		/// </summary>
		public static ColumnGroup GetColumns(DevOpsConnection connection, string tableName) {
			return new ColumnGroup(connection.GetColumns(null, null, tableName));
		}
	
		/// <summary>
		/// Whether a column whose other:supportedoperators lists these operators (names such as
		/// EQUAL,IN, or symbols) can be filtered with the operator; an empty list allows EQUAL.
		/// </summary>
		public static bool Qn(string supportedOperators, ComparisonType comparison) {
			if (StringUtil.QL(supportedOperators)) {
				return comparison == ComparisonType.EQUAL;
			}
			foreach (string name in supportedOperators.Split(',')) {
				if (dX(name) == comparison) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The comparison an operator name or symbol stands for; NONE when it is unknown.
		/// </summary>
		public static ComparisonType dX(string name) {
			string text = name == null ? "" : name.Trim().ToUpperInvariant();
			switch (text) {
				case "=": case "EQUAL": case "EQUALS": return ComparisonType.EQUAL;
				case "!=": case "<>": case "NOT_EQUAL": return ComparisonType.NOT_EQUAL;
				case ">": case "GREATER": case "BIGGER": return ComparisonType.BIGGER;
				case ">=": case "GREATER_EQUAL": case "BIGGER_EQUAL": return ComparisonType.BIGGER_EQUAL;
				case "<": case "LESS": case "SMALLER": return ComparisonType.SMALLER;
				case "<=": case "LESS_EQUAL": case "SMALLER_EQUAL": return ComparisonType.SMALLER_EQUAL;
				case "IN": return ComparisonType.IN;
				case "NOT IN": case "NOT_IN": return ComparisonType.NOT_IN;
				case "LIKE": return ComparisonType.LIKE;
				case "IS NULL": case "IS_NULL": return ComparisonType.IS_NULL;
				case "IS NOT NULL": case "IS_NOT_NULL": return ComparisonType.IS_NOT_NULL;
				default: return ComparisonType.NONE;
			}
		}

		// The connection a request runs on, or the connection itself.
		private static DevOpsConnection ConnectionOf(object source) {
			IRequestContext request = source as IRequestContext;
			if (request != null) {
				return request.GetObject("connection") as DevOpsConnection;
			}
			return source as DevOpsConnection;
		}

		/// <summary>
		/// The table's record (with its other:* settings); with required, a table the connection
		/// does not list fails.
		/// </summary>
		public static TableInfo GetTableInfo(object source, string tableName, bool required) {
			DevOpsConnection connection = ConnectionOf(source);
			// Tables and views: the views (work-item queries, backlogs) carry their address settings too.
			TableInfo[] tables = connection == null ? null : connection.QueryTablesAndViews(null, null, tableName, true).X().ToArray();
			if (tables != null) {
				foreach (TableInfo table in tables) {
					if (string.Equals(table.GetTableName(), tableName, StringComparison.OrdinalIgnoreCase)) {
						return table;
					}
				}
			}
			// The connection's own listings (sys_tables, sys_tablecolumns...) are read from their scripts.
			if (tableName != null && tableName.StartsWith("sys_", StringComparison.OrdinalIgnoreCase) && connection != null && new CacheSession(connection, null).k(tableName + ".rsd") != null) {
				return new TableInfo(null, null, tableName);
			}
			if (required) {
				throw new DataAccessException("404", "The table [" + tableName + "] does not exist.");
			}
			return null;
		}

		public static TableInfo X(object source, string tableName, bool required) {
			return GetTableInfo(source, tableName, required);
		}

		public static TableInfo R(object source, string tableName, bool required) {
			return GetTableInfo(source, tableName, required);
		}

		/// <summary>
		/// The table's columns, from a request or a connection.
		/// </summary>
		public static ColumnGroup QI(object source, string tableName) {
			return GetColumns(ConnectionOf(source), tableName);
		}

		public static ColumnInfo[] O(object source, string catalog, string schema, string tableName) {
			DevOpsConnection connection = ConnectionOf(source);
			return connection == null ? new ColumnInfo[0] : connection.GetColumns(catalog, schema, tableName);
		}

		public static ColumnInfo[] QW(object source, string tableName) {
			return O(source, null, null, tableName);
		}

		/// <summary>
		/// Whether the request's query reads the connection's own listings (the sys_ tables), which
		/// need no request to the service built.
		/// </summary>
		public static bool IsMetadataQuery(IRequestContext request) {
			SqlParser parser = request == null ? null : request.GetObject("query") as SqlParser;
			string table = parser == null || parser.GetStatement() == null ? null : parser.GetStatement().GetTableName();
			return table != null && table.StartsWith("sys_", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Whether a listing request asks for tables (dU) or views (dh): its TableType input names
		/// the kinds, and an empty one asks for both.
		/// </summary>
		public static bool dU(IRequestContext request) {
			return RequestsType(request, "TABLE");
		}

		public static bool dh(IRequestContext request) {
			return RequestsType(request, "VIEW");
		}

		/// <summary>
		/// Whether the request's TableType asks for tables (or asks for no type).
		/// </summary>
		public static bool RequestsTables(IRequestContext request) {
			return RequestsType(request, "TABLE");
		}

		private static bool RequestsType(IRequestContext request, string type) {
			string types = request == null ? null : request.GetString("TableType");
			if (StringUtil.QL(types)) {
				return true;
			}
			foreach (string name in types.Split(',')) {
				if (string.Equals(name.Trim().Trim('\''), type, StringComparison.OrdinalIgnoreCase)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The value an INSERT or UPDATE gives the column, as text; null when it gives none.
		/// </summary>
		public static string GetColumnValue(SqlCollection<SqlColumn> columns, string columnName) {
			for (int i = 0; i < columns.Size(); i++) {
				SqlColumn column = columns.Get(i);
				if (string.Equals(column.GetColumnName(), columnName, StringComparison.OrdinalIgnoreCase) && column.GetValueExpr() != null) {
					SqlValue value = column.GetValueExpr().Evaluate();
					return value == null ? null : value.GetValueAsString(null);
				}
			}
			return null;
		}

		/// <summary>
		/// The right-hand side of the first "column op value" in the WHERE clause (AND-ed
		/// conditions only); with exact, only an equality counts.
		/// </summary>
		public static SqlExpression F(SqlConditionNode criteria, string columnName, bool exact) {
			SqlCriteria single = criteria as SqlCriteria;
			if (single != null) {
				SqlColumn column = single.GetLeft() as SqlColumn;
				if (column != null && string.Equals(column.GetColumnName(), columnName, StringComparison.OrdinalIgnoreCase)
					&& (!exact || single.GetOperator() == ComparisonType.EQUAL)) {
					return single.GetRight();
				}
				return null;
			}
			SqlCondition both = criteria as SqlCondition;
			if (both != null && both.GetLogicOp() == SqlLogicalOperator.And) {
				return F(both.GetLeft(), columnName, exact) ?? F(both.GetRight(), columnName, exact);
			}
			return null;
		}

		public static SqlExpression GetFilter(SqlConditionNode criteria, string columnName, bool exact) {
			return F(criteria, columnName, exact);
		}

		/// <summary>
		/// The command parameter a parameter expression names; null for a constant or none.
		/// </summary>
		public static QueryParameter v(QueryParameterCollection parameters, SqlValueExpression expression) {
			if (parameters == null || expression == null || !expression.IsParameter()) {
				return null;
			}
			return parameters.Get(expression.GetParameterName());
		}

		public static QueryParameter GetParameter(QueryParameterCollection parameters, SqlValueExpression expression) {
			return v(parameters, expression);
		}

		/// <summary>
		/// The name of an index made from the table's parts and the column (or PRIMARYKEY).
		/// </summary>
		public static string y(string catalog, string schema, string table, string column) {
			System.Text.StringBuilder name = new System.Text.StringBuilder();
			foreach (string part in new[] { catalog, schema, table, column }) {
				if (!StringUtil.QL(part)) {
					if (name.Length > 0) {
						name.Append('_');
					}
					name.Append(part);
				}
			}
			return name.ToString();
		}

		public static string GetIndexName(ColumnInfo column) {
			return y(column.GetCatalogName(), column.GetSchemaName(), column.GetTableName(), column.GetIsKey() ? "PRIMARYKEY" : column.GetColumnName());
		}

		/// <summary>
		/// A setting read from the environment; the default when it is not set.
		/// </summary>
		public static string I(string name, string defaultValue, ILogger logger) {
			string value = Environment.GetEnvironmentVariable(name);
			return StringUtil.QL(value) ? defaultValue : value;
		}
	
		/// <summary>
		/// Copies the connection's properties into a command's settings row, for the names the row
		/// does not set itself.
		/// </summary>
		public static void ApplyConnectionDefaults(DataRow2 settings, IDataConnection connection) {
			if (settings == null || connection == null) {
				return;
			}
			ItemList<string> names = connection.ListConnectionPropertyNames();
			for (int i = 0; names != null && i < names.GetCount(); i++) {
				string name = names.ItemAt(i);
				string value = connection.GetConnectionProperty(name);
				if (!StringUtil.QL(value) && StringUtil.QL(settings.Dz(name))) {
					settings.KU(name, value);
				}
			}
		}

		/// <summary>
		/// Stores the results of the rows a batch INSERT sent in LastResultInfo: per row its success,
		/// error code and message, one affected row on success, and the values of the columns.
		/// </summary>
		public static void J(ColumnInfo[] columns, DataSource source, ValueList<DataRow2> results) {
			StoreResults(columns, source, results);
		}

		/// <summary>The same for the rows a batch DELETE sent, with their key columns.</summary>
		public static void ApplyDeletes(ColumnInfo[] keyColumns, DataSource source, ValueList<DataRow2> results) {
			StoreResults(keyColumns, source, results);
		}

		private static void StoreResults(ColumnInfo[] columns, DataSource source, ValueList<DataRow2> results) {
			if (!source.TableExists(DataSource.LastResultInfoTable)) {
				source.CreateResultInfoTable();
			}
			SqlTable info = new SqlTable(DataSource.LastResultInfoTable);
			ItemList<ColumnInfo> present = source.GetColumns();
			System.Collections.Generic.List<ColumnInfo> added = new System.Collections.Generic.List<ColumnInfo>();
			foreach (ColumnInfo column in columns ?? new ColumnInfo[0]) {
				bool found = false;
				for (int i = 0; i < present.GetCount(); i++) {
					found |= string.Equals(present.ItemAt(i).GetColumnName(), column.GetColumnName(), StringComparison.OrdinalIgnoreCase);
				}
				if (!found) {
					added.Add(column);
				}
			}
			if (added.Count > 0) {
				source.AddTableColumns(info, added.ToArray());
			}
			ItemList<ColumnInfo> all = source.GetColumns();
			foreach (DataRow2 row in results) {
				bool success = StringUtil.yc(row.Dz("success"), false);
				ChangeList values = new ChangeList();
				values.Add(success ? "true" : "false");
				values.Add(row.Dz("ErrorStatusCode"));
				values.Add(row.Dz("ErrorMessage"));
				values.Add(null);
				values.Add(success ? "1" : "0");
				for (int i = 5; i < all.GetCount(); i++) {
					values.Add(row.Dz(all.ItemAt(i).GetColumnName()));
				}
				source.AppendValues(DataSource.LastResultInfoTable, values);
			}
		}

		/// <summary>
		/// Hands the rows of each page reader to the request, page after page.
		/// </summary>
		public static void ReturnResults(IRequestContext context, CacheDictionary<string, IPageReader> readers, object state) {
			foreach (string name in readers.Keys) {
				IPageReader reader = readers.Get(name);
				while (reader.HasNext()) {
					ItemList<DataRow2> page = reader.FetchPage();
					ResultSetWriter.WriteRows(context, page);
				}
			}
		}
	
		/// <summary>Binds the command's parameters into the statement.</summary>
		public static void P(SqlParser parser, QueryParameterCollection parameters, SourceDataTimeFormats formats) {
			if (parser != null && parameters != null) {
				parser.BindParameters(parameters);
			}
		}

		/// <summary>
		/// Whether a query runs without arguments: on an offline connection nothing is sent.
		/// </summary>
		public static bool QY(DevOpsConnection connection, SQLQuery query) {
			return connection != null && connection.Pv();
		}

		/// <summary>
		/// Whether a statement runs as it is, without the filters of related tables: anything but
		/// a SELECT.
		/// </summary>
		public static bool Qe(DevOpsConnection connection, IDataStatement statement) {
			SQLQuery query = statement == null ? null : statement.GetQuery();
			return query == null || query.GetQuery() == null || query.GetQuery().GetStatementType() != StatementType.SELECT;
		}

		/// <summary>
		/// The query as the service runs it; the API-call columns are filled in by the reader, so the
		/// query is unchanged.
		/// </summary>
		public static SQLQuery RewriteQuery(SQLQuery query, ColumnGroup apiColumns) {
			return query;
		}

		/// <summary>Whether the query is one of a batch (it carries a batch id).</summary>
		public static bool IsBatchQuery(SQLQuery query, DevOpsConnection connection) {
			return query != null && !StringUtil.QL(query.GetBatchId());
		}
	
		/// <summary>
		/// Copies the connection's properties into the settings an authentication request is
		/// built from, for the names the settings do not set.
		/// </summary>
		public static void I(DataRow2 properties, IDataConnection connection) {
			ApplyConnectionDefaults(properties, connection);
		}
		/// <summary>
		/// The query with the connection's API call columns (ShowAPICallColumn) added; without them,
		/// the query as it is.
		/// </summary>
		internal static SQLQuery ApplyColumns(SQLQuery query, ColumnGroup apiCallColumns) {
			if (apiCallColumns == null || apiCallColumns.y() == 0) return query;
			throw new NotImplementedException("ColumnLister.ApplyColumns with API call columns");
		}
		internal static dynamic QB(params object[] args) { throw new NotImplementedException("ColumnLister.QB"); }
		internal static dynamic Qk(params object[] args) { throw new NotImplementedException("ColumnLister.Qk"); }
		/// <summary>
		/// Checks the first row of a read against the statement's columns; the feed's rows carry
		/// their values by name, so nothing is changed.
		/// </summary>
		internal static void Qk(DataRow2 row, SqlCollection<SqlColumn> columns) { }
		internal static dynamic S(params object[] args) { throw new NotImplementedException("ColumnLister.S"); }
		internal static dynamic U(params object[] args) { throw new NotImplementedException("ColumnLister.U"); }
		internal static dynamic W(params object[] args) { throw new NotImplementedException("ColumnLister.W"); }
		internal static dynamic Wj(params object[] args) { throw new NotImplementedException("ColumnLister.Wj"); }
		internal static dynamic d(params object[] args) { throw new NotImplementedException("ColumnLister.d"); }
		internal static dynamic dT(params object[] args) { throw new NotImplementedException("ColumnLister.dT"); }
		internal static ColumnGroup h(object provider, string catalog, string schema, string table) { throw new NotImplementedException("ColumnLister.h"); }
		// Logs the statement text (verbosity 2 and up; the caller checks the level).
		internal static void h(DataConnection provider, string text, int executionMode) { provider.LogMessage(text, 2, null, null); }
		// The statement text written to the log.
		internal static string h(SqlParser parser) { return parser.GetOriginal(); }
		internal static dynamic w(params object[] args) { throw new NotImplementedException("ColumnLister.w"); }
		internal static dynamic X(IRequestContext a0, string a1, object a2, string a3) { throw new NotImplementedException("ColumnLister.X"); }
		/// <summary>
		/// The columns of a table, from the request's connection.
		/// </summary>
		internal static ColumnGroup X(IRequestContext request, string catalog, string schema, string tableName) { return GetColumns(ConnectionOf(request), tableName); }
		/// <summary>The name=value pairs of a connection string, by name.</summary>
		internal static ObjectDictionary X(string connectionString) {
			ObjectDictionary values = new ObjectDictionary();
			ConnectionStringReader reader = new ConnectionStringReader(connectionString);
			for (ConnectionStringPair pair = reader.ReadNext(); pair != null; pair = reader.ReadNext()) {
				if (!StringUtil.QL(pair.Key)) values.G(pair.Key, pair.Value);
			}
			return values;
		}
		internal static dynamic T(EvdeFen.Sql.SqlCriteria a0, ItemList<string> a1, string a2, int a3) { throw new NotImplementedException("ColumnLister.T"); }
		internal static dynamic T(EvdeFen.Sql.SqlConditionNode a0, ItemList<string> a1, string a2, int a3) { throw new NotImplementedException("ColumnLister.T"); }
	}
}
