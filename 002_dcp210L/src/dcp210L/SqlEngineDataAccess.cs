using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace dcp210L {
	/// <summary>
	/// The SQL engine, first in the data access chain: runs a SELECT by reading the table from the
	/// next data access (the Access file access AccessFileDataAccess) and applying WHERE, ORDER BY, the column list
	/// and the row limits itself; other statements go to the next data access as they are.
	/// </summary>
	internal sealed class SqlEngineDataAccess : IDataAccess {
		private readonly Xv connection;
		private readonly IDataAccess next;

		public SqlEngineDataAccess(Xv connection, IDataAccess next) {
			this.connection = connection;
			this.next = next;
		}

		public IDataAccess GetNext() {
			return next;
		}

		public int GetIsolationLevel() {
			return next.GetIsolationLevel();
		}

		public bool GetAutoCommit() {
			return next.GetAutoCommit();
		}

		public CatalogInfo[] GetCatalogs() {
			return next.GetCatalogs();
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return next.GetSchemas(catalog);
		}

		public TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			return next.GetTables(catalog, schema, table, types);
		}

		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return next.GetColumns(catalog, schema, table);
		}

		public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
			return next.GetPrimaryKeys(catalog, schema, table);
		}

		public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) {
			return next.GetForeignKeys(catalog, schema, table, keyType);
		}

		public IndexInfo[] GetIndexes(string catalog, string schema, string table) {
			return next.GetIndexes(catalog, schema, table);
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return next.GetProcedures(catalog, schema, procedure);
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return next.GetProcedureParameters(catalog, schema, procedure);
		}

		public IDataStatement CreateStatement(SQLQuery query) {
			return new CR(connection, query);
		}

		public PreparedResult PrepareQuery(IDataStatement statement) {
			return next.PrepareQuery(statement);
		}

		public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
			SqlStatement parsed = statement.GetQuery().GetQuery().GetStatement();
			SqlSelectStatement select = parsed as SqlSelectStatement;
			if (select == null) {
				return next.ExecuteQuery(statement, parameters, behavior);
			}
			return Select(select, parameters);
		}

		public void TestConnection() {
			next.TestConnection();
		}

		public void Connect() {
			next.Connect();
		}

		public void Disconnect() {
			next.Disconnect();
		}

		public void Reset() {
			next.Reset();
		}

		public void SetAutoCommit(bool commitOption) {
			next.SetAutoCommit(commitOption);
		}

		public void BeginTransaction() {
			next.BeginTransaction();
		}

		public void CommitTransaction() {
			next.CommitTransaction();
		}

		public void RollbackTransaction() {
			next.RollbackTransaction();
		}

		public void SetIsolationLevel(int level) {
			next.SetIsolationLevel(level);
		}

		public void CancelQuery(IDataStatement statement) {
			next.CancelQuery(statement);
		}

		/// <summary>
		/// Runs a SELECT: reads every row of its table from the next data access, keeps the rows
		/// WHERE holds for, sorts them by ORDER BY, takes the columns asked for, drops repeated rows
		/// for DISTINCT, and applies OFFSET, LIMIT (TOP) and the connection's row limit. With GROUP BY
		/// or an aggregate (COUNT, SUM, AVG, MIN, MAX) in the column list, one row is made per group,
		/// kept when HAVING holds for it.
		/// </summary>
		private IResultSet Select(SqlSelectStatement select, QueryParameterCollection parameters) {
			SqlTable table = select.GetTable();
			// A SELECT with no table name throws.
			if (table == null || table.GetName() == null) {
				throw new NotSupportedException("A SELECT must name one table.");
			}
			bool wantsRow = false;
			foreach (SqlColumn column in select.GetColumns()) {
				wantsRow |= StringUtilities.EqualsIgnoreCase(column.GetColumnName(), RowColumn);
			}
			// The table name goes in brackets as given; the hidden row column is read only when
			// the select list names it.
			string inner = "SELECT *" + (wantsRow ? ", [" + RowColumn + "]" : "") + " FROM [" + table.GetName() + "]";
			IResultSet source = next.ExecuteQuery(CreateStatement(new SQLQuery(SqlParser.Parse(inner), 1)), parameters, 0);
			ColumnInfo[] columns;
			List<object[]> rows = new List<object[]>();
			Binder binder = new Binder(parameters);
			try {
				columns = source.GetMetadata();
				SqlConditionNode criteria = select.GetCriteria();
				while (source.Next()) {
					object[] row = new object[columns.Length];
					for (int i = 0; i < row.Length; i++) {
						row[i] = source.GetValue(i);
					}
					// Reset for every row so anonymous ? parameters are numbered from the first
					// again.
					binder.Reset();
					// Only true keeps the row; false and null (unknown) both drop it.
					if (criteria == null || IsTrue(Evaluate(criteria, columns, row, binder))) {
						rows.Add(row);
					}
				}
			} finally {
				source.Close();
			}
			List<ColumnInfo> outColumns = new List<ColumnInfo>();
			List<SqlExpression> outValues = new List<SqlExpression>();
			foreach (SqlColumn column in select.GetColumns()) {
				if (column is SqlWildcardColumn) {
					for (int i = 0; i < columns.Length; i++) {
						// The wildcard leaves out the hidden row column even when it was read.
						if (!StringUtilities.EqualsIgnoreCase(columns[i].GetColumnName(), RowColumn)) {
							outColumns.Add(columns[i]);
							outValues.Add(new SqlGeneralColumn(columns[i].GetColumnName()));
						}
					}
				} else if (column is SqlGeneralColumn) {
					int index = IndexOf(columns, column.GetColumnName());
					ColumnInfo c = columns[index];
					string alias = column.HasAlias() ? column.GetAlias() : c.GetColumnName();
					outColumns.Add(MetaInfo.CreateFrom(outColumns.Count, c.GetTableName(), c.GetTableName(), c.GetColumnName(), alias, c));
					outValues.Add(column);
				} else {
					string alias = column.HasAlias() ? column.GetAlias() : column.GetColumnName();
					// COUNT gets type 11, other aggregates 7, any other expression 16.
					int dataType = IsAggregate(column) ? (StringUtilities.EqualsIgnoreCase(column.GetColumnName(), "COUNT") ? 11 : 7) : 16;
					outColumns.Add(new MetaInfo(outColumns.Count, "", "", "", "", alias, alias, dataType, 0, Hi.M(dataType), 0, 0, false, false, false, true, true, false, false, null, null, null));
					// A non-aggregate formula is evaluated through its inner expression when it
					// has one.
					outValues.Add(IsAggregate(column) ? column : column.GetExpr() ?? column);
				}
			}
			SqlCollection<SqlExpression> groupBy = select.GetGroupBy();
			SqlConditionNode having = select.GetHavingClause();
			// HAVING alone also groups; with no GROUP BY, all rows form one group.
			bool grouped = (groupBy != null && groupBy.Size() > 0) || outValues.Exists(IsAggregate) || having != null;
			// Each row (each group's first row) is kept with the values of its select list, which
			// ORDER BY may name.
			List<object[][]> projected = new List<object[][]>();
			foreach (List<object[]> group in grouped ? Groups(groupBy, columns, rows, binder) : rows.ConvertAll(row => new List<object[]> { row })) {
				// Without GROUP BY an empty table still forms one empty group, which gets an
				// all-null row, so SELECT COUNT(*) there returns one row with 0.
				object[] first = group.Count > 0 ? group[0] : new object[columns.Length];
				object[] values = new object[outValues.Count];
				binder.Reset();
				// Group is set only while this group's values and HAVING are evaluated, then
				// cleared, so no later evaluation sees these rows.
				binder.Group = grouped ? group : null;
				for (int i = 0; i < values.Length; i++) {
					values[i] = Evaluate(outValues[i], columns, first, binder);
				}
				if (having == null || IsTrue(Evaluate(having, columns, first, binder))) {
					// The source row goes at [0] and the select values at [1]; OrderValue reads
					// both.
					projected.Add(new object[][] { first, values });
				}
				binder.Group = null;
			}
			SqlCollection<SqlOrderSpec> orderBy = select.GetOrderBy();
			if (orderBy != null && orderBy.Size() > 0) {
				Comparison<object[][]> compare = (a, b) => {
					foreach (SqlOrderSpec spec in orderBy) {
						int result = Compare(OrderValue(spec, columns, outColumns, a, binder), OrderValue(spec, columns, outColumns, b, binder));
						if (result != 0) {
							// Descending negates per key; ties go to the next ORDER BY item, and
							// full ties keep input order.
							return spec.GetOrder() == SortOrder.Desc ? -result : result;
						}
					}
					return 0;
				};
				projected = StableSort(projected, compare);
			}
			List<object[]> result = new List<object[]>();
			HashSet<string> seen = new HashSet<string>();
			// A negative offset counts as 0.
			int offset = Math.Max(0, select.GetOffset());
			int limit = select.GetLimit();
			// A positive connection limit aui caps the statement's limit; a negative limit means
			// none. E.g. LIMIT 50 with aui 10 gives 10, and no LIMIT (-1) with aui 10 also gives
			// 10.
			if (connection.aui > 0 && (limit < 0 || connection.aui < limit)) {
				limit = connection.aui;
			}
			foreach (object[][] pair in projected) {
				object[] values = pair[1];
				// DISTINCT runs before OFFSET and LIMIT, so only distinct rows are skipped and
				// counted. Values are joined as invariant text, so null and empty text give the
				// same key.
				if (select.IsDistinct() && !seen.Add(string.Join("\u0001", Array.ConvertAll(values, v => Convert.ToString(v, CultureInfo.InvariantCulture))))) {
					continue;
				}
				if (offset > 0) {
					offset--;
					continue;
				}
				if (limit >= 0 && result.Count >= limit) {
					break;
				}
				result.Add(values);
			}
			return new Rows(outColumns.ToArray(), result);
		}

		private const string RowColumn = "_!row!_";

		private static bool IsAggregate(SqlExpression expression) {
			SqlFormulaColumn formula = expression as SqlFormulaColumn;
			return formula != null && formula.IsAggregate();
		}

		/// <summary>The rows by the values of the GROUP BY expressions, in the order groups first appear; without GROUP BY, all rows in one group.</summary>
		private List<List<object[]>> Groups(SqlCollection<SqlExpression> groupBy, ColumnInfo[] columns, List<object[]> rows, Binder binder) {
			List<List<object[]>> groups = new List<List<object[]>>();
			Dictionary<string, List<object[]>> byKey = new Dictionary<string, List<object[]>>();
			if (groupBy == null || groupBy.Size() == 0) {
				groups.Add(rows);
				return groups;
			}
			foreach (object[] row in rows) {
				List<string> key = new List<string>();
				foreach (SqlExpression expression in groupBy) {
					object value = Evaluate(expression, columns, row, binder);
					key.Add(value == null ? "\u0000" : Convert.ToString(value, CultureInfo.InvariantCulture).ToUpperInvariant());
				}
				string joined = string.Join("\u0001", key.ToArray());
				List<object[]> group;
				if (!byKey.TryGetValue(joined, out group)) {
					group = new List<object[]>();
					byKey[joined] = group;
					groups.Add(group);
				}
				group.Add(row);
			}
			return groups;
		}

		/// <summary>COUNT, SUM, AVG, MIN or MAX of a group; nulls are left out, and COUNT(*) counts rows.</summary>
		private object Aggregate(SqlFormulaColumn formula, ColumnInfo[] columns, List<object[]> rows, Binder binder) {
			SqlCollection<SqlExpression> arguments = formula.GetParameters();
			SqlExpression argument = arguments.Size() > 0 ? arguments.Get(0) : null;
			// With no argument or *, every row counts as 1, including rows whose columns are all
			// null.
			bool star = argument == null || argument is SqlWildcardColumn;
			List<object> values = new List<object>();
			HashSet<string> seen = new HashSet<string>();
			foreach (object[] row in rows) {
				object value = star ? 1 : Evaluate(argument, columns, row, binder);
				// Nulls are left out; DISTINCT compares the invariant text of the values.
				if (value != null && (!formula.IsDistinct() || seen.Add(Convert.ToString(value, CultureInfo.InvariantCulture)))) {
					values.Add(value);
				}
			}
			string name = formula.GetColumnName().ToUpperInvariant();
			if (name == "COUNT") {
				// COUNT returns an int, 0 for no values; the other aggregates return null then.
				return values.Count;
			}
			if (values.Count == 0) {
				return null;
			}
			if (name == "MIN" || name == "MAX") {
				object chosen = values[0];
				foreach (object value in values) {
					int order = Compare(value, chosen);
					// Ties keep the earlier value.
					if (name == "MIN" ? order < 0 : order > 0) {
						chosen = value;
					}
				}
				return chosen;
			}
			decimal sum = 0;
			foreach (object value in values) {
				sum += Convert.ToDecimal(value, CultureInfo.InvariantCulture);
			}
			// Sums run in decimal; any name other than SUM gets the average over non-null values,
			// e.g. 1, 2, null gives 1.5.
			return name == "SUM" ? sum : sum / values.Count;
		}

		private static List<object[][]> StableSort(List<object[][]> rows, Comparison<object[][]> compare) {
			List<KeyValuePair<int, object[][]>> numbered = new List<KeyValuePair<int, object[][]>>();
			for (int i = 0; i < rows.Count; i++) {
				numbered.Add(new KeyValuePair<int, object[][]>(i, rows[i]));
			}
			// List.Sort is not stable; the original index as a last tie breaker keeps equal rows
			// in input order.
			numbered.Sort((a, b) => {
				int result = compare(a.Value, b.Value);
				return result != 0 ? result : a.Key.CompareTo(b.Key);
			});
			return numbered.ConvertAll(pair => pair.Value);
		}

		/// <summary>
		/// The sort value of a row: the n-th column of the select list for ORDER BY n, a select list
		/// alias, or an expression on the table's columns.
		/// </summary>
		private object OrderValue(SqlOrderSpec spec, ColumnInfo[] columns, List<ColumnInfo> outColumns, object[][] row, Binder binder) {
			SqlValueExpression literal = spec.GetExpr() as SqlValueExpression;
			if (literal != null && !literal.IsParameter()) {
				object position = Plain(literal.Evaluate());
				if (IsNumber(position)) {
					// Positions are 1-based: ORDER BY 2 reads the second select value; a position
					// outside 1..count throws.
					return row[1][Convert.ToInt32(position, CultureInfo.InvariantCulture) - 1];
				}
			}
			SqlGeneralColumn named = spec.GetExpr() as SqlGeneralColumn;
			// A table column of that name wins over a select-list alias with the same name.
			if (named != null && !HasColumn(columns, named.GetColumnName())) {
				for (int i = 0; i < outColumns.Count; i++) {
					if (StringUtilities.EqualsIgnoreCase(outColumns[i].GetColumnAlias(), named.GetColumnName())) {
						return row[1][i];
					}
				}
			}
			return Evaluate(spec.GetExpr(), columns, row[0], binder);
		}

		private static bool HasColumn(ColumnInfo[] columns, string name) {
			foreach (ColumnInfo column in columns) {
				if (StringUtilities.EqualsIgnoreCase(column.GetColumnName(), name)) {
					return true;
				}
			}
			return false;
		}

		private static int IndexOf(ColumnInfo[] columns, string name) {
			for (int i = 0; i < columns.Length; i++) {
				if (StringUtilities.EqualsIgnoreCase(columns[i].GetColumnName(), name)) {
					return i;
				}
			}
			throw new ArgumentException("Unknown column: " + name);
		}

		/// <summary>
		/// The value of an expression on one stored row, its columns named as in the row: what an
		/// UPDATE sets when the value names columns (SET x = x + 1).
		/// </summary>
		internal object Evaluate(SqlExpression expression, IDictionary<string, object> row, QueryParameterCollection parameters) {
			ColumnInfo[] columns = new ColumnInfo[row.Count];
			object[] values = new object[row.Count];
			int i = 0;
			foreach (KeyValuePair<string, object> column in row) {
				// Only the names matter here; types and sizes are left 0.
				columns[i] = new ColumnInfo(column.Key, 0, 0);
				values[i++] = column.Value;
			}
			// A new Binder, so ? parameters are counted from the first for this expression.
			return Evaluate(expression, columns, values, new Binder(parameters));
		}

		/// <summary>The value of an expression on a row.</summary>
		private object Evaluate(SqlExpression expression, ColumnInfo[] columns, object[] row, Binder binder) {
			if (expression is SqlValueExpression) {
				SqlValueExpression value = (SqlValueExpression)expression;
				if (value.IsParameter()) {
					return binder.Value(value);
				}
				return Plain(value.Evaluate());
			}
			if (expression is SqlGeneralColumn) {
				return row[IndexOf(columns, ((SqlColumn)expression).GetColumnName())];
			}
			// Aggregates are computed only inside a group; elsewhere they fall through to the
			// checks below.
			if (IsAggregate(expression) && binder.Group != null) {
				return Aggregate((SqlFormulaColumn)expression, columns, binder.Group, binder);
			}
			if (expression is SqlCondition) {
				SqlCondition condition = (SqlCondition)expression;
				bool? left = Truth(Evaluate(condition.GetLeft(), columns, row, binder));
				bool? right = Truth(Evaluate(condition.GetRight(), columns, row, binder));
				if (condition.GetLogicOp() == SqlLogicalOperator.Or) {
					// Three-valued OR: true wins, false only when both are false, otherwise null.
					// AND below: false wins.
					return left == true || right == true ? true : left == false && right == false ? (object)false : null;
				}
				return left == false || right == false ? false : left == true && right == true ? (object)true : null;
			}
			if (expression is SqlConditionNot) {
				bool? inner = Truth(Evaluate(((SqlConditionNot)expression).GetCondition(), columns, row, binder));
				return inner == null ? null : (object)!inner.Value;
			}
			// IN with a subselect is not handled here.
			if (expression is SqlCriteria && !(expression is SqlConditionInSelect)) {
				return Criteria((SqlCriteria)expression, columns, row, binder);
			}
			if (expression is SqlOperationExpression) {
				SqlOperationExpression operation = (SqlOperationExpression)expression;
				return Operate(operation.GetOperator(), Evaluate(operation.GetLeft(), columns, row, binder), Evaluate(operation.GetRight(), columns, row, binder));
			}
			if (expression.IsEvaluatable()) {
				return Plain(expression.Evaluate());
			}
			throw new NotSupportedException("The expression is not supported: " + expression);
		}

		private object Criteria(SqlCriteria criteria, ColumnInfo[] columns, object[] row, Binder binder) {
			object left = Evaluate(criteria.GetLeft(), columns, row, binder);
			switch (criteria.GetOperator()) {
				case ComparisonType.IS:
					return left == null;
				case ComparisonType.IS_NOT:
					return left != null;
				case ComparisonType.NONE:
					return Truth(left);
			}
			SqlExpressionList list = criteria.GetRight() as SqlExpressionList;
			if (criteria.GetOperator() == ComparisonType.IN || criteria.GetOperator() == ComparisonType.NOT_IN) {
				bool found = false;
				// IN and NOT IN require the right side to be an expression list.
				foreach (SqlExpression item in list.GetExprList()) {
					object value = Evaluate(item, columns, row, binder);
					found |= left != null && value != null && Compare(left, value) == 0;
				}
				// A null left side gives null for both IN and NOT IN; null items never match.
				return left == null ? null : (object)(found == (criteria.GetOperator() == ComparisonType.IN));
			}
			// The bounds are inclusive, e.g. 5 BETWEEN 1 AND 5 is true; a leading NOT negates the
			// result.
			if (criteria.GetOperator() == ComparisonType.CUSTOM && list != null && criteria.GetCustomOp().EndsWith("BETWEEN", StringComparison.OrdinalIgnoreCase)) {
				object low = Evaluate(list.GetExprList()[0], columns, row, binder);
				object high = Evaluate(list.GetExprList()[1], columns, row, binder);
				if (left == null || low == null || high == null) {
					return null;
				}
				bool between = Compare(left, low) >= 0 && Compare(left, high) <= 0;
				return criteria.GetCustomOp().StartsWith("NOT", StringComparison.OrdinalIgnoreCase) ? !between : between;
			}
			object right = Evaluate(criteria.GetRight(), columns, row, binder);
			if (left == null || right == null) {
				return null;
			}
			switch (criteria.GetOperator()) {
				case ComparisonType.EQUAL: return Compare(left, right) == 0;
				case ComparisonType.NOT_EQUAL: return Compare(left, right) != 0;
				case ComparisonType.BIGGER: return Compare(left, right) > 0;
				case ComparisonType.BIGGER_EQUAL: return Compare(left, right) >= 0;
				case ComparisonType.SMALLER: return Compare(left, right) < 0;
				case ComparisonType.SMALLER_EQUAL: return Compare(left, right) <= 0;
				case ComparisonType.LIKE: return Like(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture));
			}
			throw new NotSupportedException("The comparison is not supported: " + criteria.GetOperatorAsString());
		}

		/// <summary>LIKE: % or * any text, _ or ? one character, compared as the connection compares text.</summary>
		private bool Like(string value, string pattern) {
			// Regex.Escape leaves % and _ as they are but escapes * and ?, so the escaped forms
			// are the ones replaced; other regex characters in the pattern match literally. E.g.
			// 'a%' becomes ^a.*$.
			string regex = "^" + Regex.Escape(pattern).Replace("%", ".*").Replace("\\*", ".*").Replace("_", ".").Replace("\\?", ".") + "$";
			// Singleline lets % match across line breaks; case is ignored unless the connection's
			// CaseSensitive option is set.
			return Regex.IsMatch(value, regex, RegexOptions.Singleline | (connection.BH(DbOptions.CaseSensitive, false) ? RegexOptions.None : RegexOptions.IgnoreCase));
		}

		private static object Operate(SqlOperationType operation, object left, object right) {
			// Concatenation comes before the null check, and null becomes empty text, so 'a' +
			// NULL gives 'a'.
			if (operation == SqlOperationType.CONCAT || (operation == SqlOperationType.PLUS && (left is string || right is string))) {
				return Convert.ToString(left, CultureInfo.InvariantCulture) + Convert.ToString(right, CultureInfo.InvariantCulture);
			}
			if (left == null || right == null) {
				return null;
			}
			// Arithmetic runs in decimal; DIVIDE or MODULUS by zero throws DivideByZeroException.
			decimal a = Convert.ToDecimal(left, CultureInfo.InvariantCulture);
			decimal b = Convert.ToDecimal(right, CultureInfo.InvariantCulture);
			switch (operation) {
				case SqlOperationType.PLUS: return a + b;
				case SqlOperationType.MINUS: return a - b;
				case SqlOperationType.MULTIPLY: return a * b;
				case SqlOperationType.DIVIDE: return a / b;
				case SqlOperationType.MODULUS: return a % b;
			}
			throw new NotSupportedException("The operation is not supported: " + operation);
		}

		/// <summary>Orders two values: numbers by value, text as the connection compares it, others by their own order.</summary>
		private int Compare(object a, object b) {
			if (a == null || b == null) {
				// Null sorts before any value, and two nulls are equal.
				return a == null ? (b == null ? 0 : -1) : 1;
			}
			// Numbers of different types compare by value, e.g. int 2 equals double 2.0.
			if (IsNumber(a) && IsNumber(b)) {
				return Convert.ToDecimal(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(b, CultureInfo.InvariantCulture));
			}
			if (a is DateTime && !(b is DateTime)) {
				// The right value is converted only when the left one is a DateTime; a failed
				// conversion throws.
				b = Convert.ToDateTime(b, CultureInfo.InvariantCulture);
			}
			if (a is bool && !(b is bool)) {
				b = IsNumber(b) ? Convert.ToDecimal(b, CultureInfo.InvariantCulture) != 0 : tZ.sh(Convert.ToString(b, CultureInfo.InvariantCulture), false);
			}
			if (a is string || b is string) {
				// Text is compared with the connection's comparer, so case follows its rules.
				return connection.vB().Compare(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture));
			}
			return Comparer<object>.Default.Compare(a, b);
		}

		private static bool IsNumber(object value) {
			return value is byte || value is short || value is int || value is long || value is float || value is double || value is decimal;
		}

		private static bool IsTrue(object value) {
			return Truth(value) == true;
		}

		private static bool? Truth(object value) {
			if (value == null) {
				return null;
			}
			if (value is bool) {
				return (bool)value;
			}
			// Values that are neither bool nor number go through tZ.sh, with false as the default.
			return IsNumber(value) ? Convert.ToDecimal(value, CultureInfo.InvariantCulture) != 0 : tZ.sh(Convert.ToString(value, CultureInfo.InvariantCulture), false);
		}

		private static object Plain(SqlValue value) {
			if (value == null || value.IsNull()) {
				return null;
			}
			object plain = value.GetOriginalValue();
			if (plain is string && (value.GetValueType() == SqlValueType.NUMBER || value.GetValueType() == SqlValueType.INT)) {
				// Numeric literals held as text are parsed as decimal, e.g. "1.5" gives 1.5m; INT
				// literals also become decimal.
				return decimal.Parse((string)plain, NumberStyles.Float, CultureInfo.InvariantCulture);
			}
			return plain is StatementDateTime ? ((StatementDateTime)plain).wv() : plain;
		}

		/// <summary>
		/// The values of a statement's parameters: a named one (@name, :name) by name, a ? by its
		/// place in the statement.
		/// </summary>
		private sealed class Binder {
			private readonly QueryParameterCollection parameters;
			private int position;

			/// <summary>The rows of the group being evaluated, which aggregates run over; null outside a group.</summary>
			internal List<object[]> Group;

			internal Binder(QueryParameterCollection parameters) {
				this.parameters = parameters;
			}

			internal void Reset() {
				position = 0;
			}

			internal object Value(SqlValueExpression expression) {
				// A value bound on the expression wins over the parameter collection.
				if (expression.IsBound()) {
					return Plain(expression.GetParameterValue());
				}
				QueryParameter parameter = null;
				if (parameters != null) {
					if (expression.IsAnonymousParameter()) {
						parameter = position < parameters.Size() ? parameters.Get(position) : null;
						// Every ? advances the position, so they take values in the order they
						// appear; one beyond the given values finds none and throws below.
						position++;
					} else {
						parameter = parameters.Get(expression.GetParameterName());
					}
				}
				if (parameter == null) {
					throw new ArgumentException("No value was given for the parameter " + expression.GetParameterName());
				}
				object value = parameter.GetValue();
				return value is StatementDateTime ? ((StatementDateTime)value).wv() : value;
			}
		}

		/// <summary>A result held in memory.</summary>
		private sealed class Rows : IResultSet {
			private readonly ColumnInfo[] columns;
			private readonly List<object[]> rows;
			private int index = -1;

			internal Rows(ColumnInfo[] columns, List<object[]> rows) {
				this.columns = columns;
				this.rows = rows;
			}

			public bool Previous() {
				index = Math.Max(-1, index - 1);
				return index >= 0;
			}

			public bool Next() {
				// The index stays within -1..Count, so Next past the end stays there and Previous
				// can still walk back.
				index = Math.Min(rows.Count, index + 1);
				return index < rows.Count;
			}

			public bool Absolute(int row) {
				// The index is set even when out of range; GetValue then throws.
				index = row;
				return row >= 0 && row < rows.Count;
			}

			public void Close() {
			}

			public ColumnInfo[] GetMetadata() {
				return columns;
			}

			public object GetValue(int colIndex) {
				return rows[index][colIndex];
			}

			public object GetValue(int colIndex, int dataType) {
				return GetValue(colIndex);
			}

			public int GetColumnCount() {
				return columns.Length;
			}

			public int GetRowsAffected() {
				// -1: a query result reports no affected rows.
				return -1;
			}

			public void AddNextPageWatcher(INextPageWatcher watcher) {
			}
		}
	}
}
