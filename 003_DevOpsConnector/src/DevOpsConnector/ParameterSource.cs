using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// What ExecutionModel knows of a query the service cannot run whole: the evaluation (c, with
	/// whether nothing of it is supported) and the push-down (w). A SELECT * of one table whose
	/// other parts the service runs goes to the service as it is: the service returns every column
	/// of the table. A SELECT of one table that the service runs only in part reads what the
	/// service filters, and one of tables joined by INNER JOIN reads each table; the WHERE,
	/// grouping with COUNT, SUM, AVG, MIN and MAX, HAVING, UPPER and LOWER, DISTINCT, ORDER BY
	/// and LIMIT are applied here. Anything else is left to local decomposition (w returns null).
	/// </summary>
	internal class ParameterSource {
		private readonly SqlStatement statement;
		private readonly IDataConnection connection;
		private IQueryEvaluationResult evaluation;
		private bool unsupported;

		internal ParameterSource(SqlStatement statement, IDataConnection connection, object settings) {
			this.statement = statement;
			this.connection = connection;
		}

		internal void c(IQueryEvaluationResult evaluation, bool unsupported) {
			this.evaluation = evaluation;
			this.unsupported = unsupported;
		}

		internal dynamic v(params object[] args) { throw new NotImplementedException("ParameterSource.v"); }

		internal IResultSet w(IDataStatement dataStatement, QueryParameterCollection parameters, int maxRows, ExecutionModel model, IDataConnection dataConnection) {
			SqlSelectStatement select = statement as SqlSelectStatement;
			if (unsupported || select == null || select.GetTable() == null || select.GetTable().IsNestedQueryTable()) {
				return null;
			}
			if (select.IsJoinQuery()) {
				return JoinHere(dataStatement, parameters, model);
			}
			if (select.IsAsteriskQuery()) {
				IResultSet whole = PushWildcard(dataStatement, parameters, maxRows, model);
				if (whole != null) {
					return whole;
				}
			}
			return FilterHere(dataStatement, parameters, model);
		}

		// A SELECT * whose other parts the service runs: the same query with the wildcard written
		// out as the table's columns evaluates Complete.
		private IResultSet PushWildcard(IDataStatement dataStatement, QueryParameterCollection parameters, int maxRows, ExecutionModel model) {
			SqlParser expanded = SqlParser.Parse(dataStatement.GetQuery().GetQuery().GetOriginal());
			SqlSelectStatement copy = expanded.GetSelect() as SqlSelectStatement;
			if (copy == null || copy.GetColumns().Size() != 1) {
				return null;
			}
			SqlTable table = copy.GetTable();
			ColumnInfo[] columns = model.GetNext().GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
			if (columns == null || columns.Length == 0) {
				return null;
			}
			copy.GetColumns().Clear();
			foreach (ColumnInfo column in columns) {
				copy.GetColumns().Add(new SqlGeneralColumn(table, column.GetColumnName()));
			}
			if (model.EvaluateQuery(new SQLQuery(expanded, dataStatement.GetQuery().GetCommandType())).GetResultInfo() != ResultInfo.Complete) {
				return null;
			}
			return model.GetNext().ExecuteQuery(dataStatement, parameters, maxRows);
		}

		// A SELECT of one table the service runs only in part (a filter it takes in part, an order,
		// a limit, a grouping or a formula it cannot apply): the service reads every column of the
		// rows its part of the filter (the AND-ed conditions it can send) lets through; the rest
		// is worked out here (Finish).
		private IResultSet FilterHere(IDataStatement dataStatement, QueryParameterCollection parameters, ExecutionModel model) {
			SqlSelectStatement select = (SqlSelectStatement)statement;
			if (select.GetLimitExpr() != null && select.GetLimit() < 0 || select.GetOffsetExpr() != null && select.GetOffset() < 0) {
				return null;
			}
			foreach (SqlColumn column in select.GetColumns()) {
				if (column.GetType() != typeof(SqlGeneralColumn) && !(column is SqlWildcardColumn) && !(column is SqlFormulaColumn)) {
					return null;
				}
			}
			SqlParser pushed = SqlParser.Parse(dataStatement.GetQuery().GetQuery().GetOriginal());
			SqlQueryStatement read = pushed.GetSelect();
			read.GetColumns().Clear();
			read.GetColumns().Add(new SqlWildcardColumn(read.GetTable()));
			read.SetGroupByClause(null);
			read.SetHavingClause(null);
			read.SetOrderBy(null);
			read.SetLimitExpr(null);
			read.SetOffsetExpr(null);
			List<KeyValuePair<string, ColumnInfo[]>> sources = new List<KeyValuePair<string, ColumnInfo[]>>();
			List<Dictionary<string, object>> rows = Read(pushed, select.GetTable(), dataStatement, parameters, model, sources);
			if (select.GetCriteria() != null) {
				rows = rows.FindAll(r => Matches(select.GetCriteria(), One(r)));
			}
			return Finish(select, sources, rows);
		}

		// A SELECT of tables joined by INNER JOIN (or listed with commas): each table is read whole,
		// the rows are paired where the ON condition holds, then the WHERE and the rest (Finish)
		// are worked out here. Other joins are left to local decomposition.
		private IResultSet JoinHere(IDataStatement dataStatement, QueryParameterCollection parameters, ExecutionModel model) {
			SqlSelectStatement select = (SqlSelectStatement)statement;
			List<KeyValuePair<string, ColumnInfo[]>> sources = new List<KeyValuePair<string, ColumnInfo[]>>();
			List<Dictionary<string, object>> rows = null;
			foreach (SqlTable first in select.GetTables()) {
				if (first.IsNestedJoinTable() || first.IsNestedQueryTable()) {
					return null;
				}
				rows = Pair(rows, Read(SqlParser.Parse("SELECT * FROM [" + first.GetName() + "]"), first, dataStatement, parameters, model, sources), null);
				for (SqlJoin join = first.GetJoin(); join != null; join = join.GetTable().GetJoin()) {
					SqlTable table = join.GetTable();
					if (join.GetJoinType() != JoinType.INNER || table.IsNestedJoinTable() || table.IsNestedQueryTable()) {
						return null;
					}
					rows = Pair(rows, Read(SqlParser.Parse("SELECT * FROM [" + table.GetName() + "]"), table, dataStatement, parameters, model, sources), join.GetCondition());
				}
			}
			if (select.GetCriteria() != null) {
				rows = rows.FindAll(r => Matches(select.GetCriteria(), One(r)));
			}
			return Finish(select, sources, rows);
		}

		// The rows of the read, each under its column names and under table.column (the table's
		// alias, else its name); the table's columns are added to sources.
		private static List<Dictionary<string, object>> Read(SqlParser query, SqlTable table, IDataStatement dataStatement, QueryParameterCollection parameters, ExecutionModel model, List<KeyValuePair<string, ColumnInfo[]>> sources) {
			IDataAccess next = model.GetNext();
			IDataStatement readStatement = next.CreateStatement(new SQLQuery(query, dataStatement.GetQuery().GetCommandType()));
			IResultSet rows = next.ExecuteQuery(readStatement, parameters, 0);
			string qualifier = table.HasAlias() ? table.GetAlias() : table.GetName();
			ColumnInfo[] columns = rows.GetMetadata();
			sources.Add(new KeyValuePair<string, ColumnInfo[]>(qualifier, columns));
			List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
			try {
				while (rows.Next()) {
					Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
					for (int i = 0; i < columns.Length; i++) {
						row[columns[i].GetColumnName()] = row[qualifier + "." + columns[i].GetColumnName()] = rows.GetValue(i);
					}
					result.Add(row);
				}
			} finally {
				rows.Close();
				readStatement.Close();
			}
			return result;
		}

		// Each row of left with each row of right where the condition holds (all of right without
		// a left); a column name both tables have stays the left table's.
		private static List<Dictionary<string, object>> Pair(List<Dictionary<string, object>> left, List<Dictionary<string, object>> right, SqlExpression condition) {
			if (left == null) {
				return right;
			}
			List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
			foreach (Dictionary<string, object> l in left) {
				foreach (Dictionary<string, object> r in right) {
					Dictionary<string, object> row = new Dictionary<string, object>(l, StringComparer.OrdinalIgnoreCase);
					foreach (KeyValuePair<string, object> value in r) {
						if (value.Key.IndexOf('.') > 0 || !row.ContainsKey(value.Key)) {
							row[value.Key] = value.Value;
						}
					}
					if (condition == null || Matches(condition, One(row))) {
						result.Add(row);
					}
				}
			}
			return result;
		}

		private static List<Dictionary<string, object>> One(Dictionary<string, object> row) {
			return new List<Dictionary<string, object>> { row };
		}

		// The filtered rows as the statement selects them: in groups (by GROUP BY, else all rows in
		// one when an aggregate or HAVING is there, else each row alone), HAVING, each selected
		// column (a wildcard gives its tables' columns) worked out per group, DISTINCT, ORDER BY
		// (a selected column's heading or an expression; nulls first, a stable sort) and LIMIT/OFFSET.
		private IResultSet Finish(SqlSelectStatement select, List<KeyValuePair<string, ColumnInfo[]>> sources, List<Dictionary<string, object>> rows) {
			List<List<Dictionary<string, object>>> groups = new List<List<Dictionary<string, object>>>();
			bool grouped = select.GetGroupBy() != null && select.GetGroupBy().Size() > 0;
			if (grouped || select.GetHavingClause() != null || System.Linq.Enumerable.Any(select.GetColumns(), c => c is SqlFormulaColumn && ((SqlFormulaColumn)c).IsAggregate())) {
				Dictionary<string, List<Dictionary<string, object>>> byKey = new Dictionary<string, List<Dictionary<string, object>>>();
				foreach (Dictionary<string, object> row in rows) {
					string key = grouped ? string.Join("\u0001", System.Linq.Enumerable.Select(select.GetGroupBy(), e => Text(Value(e, One(row))))) : "";
					List<Dictionary<string, object>> members;
					if (!byKey.TryGetValue(key, out members)) {
						byKey[key] = members = new List<Dictionary<string, object>>();
						groups.Add(members);
					}
					members.Add(row);
				}
				if (!grouped && groups.Count == 0) {
					groups.Add(new List<Dictionary<string, object>>());
				}
				if (select.GetHavingClause() != null) {
					groups = groups.FindAll(g => Matches(select.GetHavingClause(), g));
				}
			} else {
				groups = rows.ConvertAll(One);
			}
			List<ColumnInfo> columns = new List<ColumnInfo>();
			List<SqlExpression> values = new List<SqlExpression>();
			foreach (SqlColumn column in select.GetColumns()) {
				if (column is SqlWildcardColumn) {
					foreach (KeyValuePair<string, ColumnInfo[]> source in sources) {
						if (column.GetTableName() == null || sources.Count == 1 || string.Equals(column.GetTableName(), source.Key, StringComparison.OrdinalIgnoreCase)) {
							foreach (ColumnInfo info in source.Value) {
								columns.Add(ColumnInfo.CreateFrom(columns.Count, info.GetTableName(), source.Key, info.GetColumnName(), info.GetColumnName(), info));
								values.Add(new SqlGeneralColumn(new SqlTable(source.Key), info.GetColumnName()));
							}
						}
					}
					continue;
				}
				string heading = column.HasAlias() ? column.GetAlias() : column.GetColumnName();
				SqlFormulaColumn formula = column as SqlFormulaColumn;
				string name = formula == null ? null : formula.GetColumnName().ToUpperInvariant();
				SqlColumn argument = formula == null ? column : formula.GetParameters().Size() > 0 ? formula.GetParameters().Get(0) as SqlColumn : null;
				ColumnInfo source2 = argument == null || name == "COUNT" || name == "SUM" || name == "AVG" || name == "UPPER" || name == "LOWER" ? null : Find(sources, argument);
				int type = name == "COUNT" ? 11 : name == "SUM" || name == "AVG" ? 7 : 16;
				columns.Add(source2 == null ? new ColumnInfo(columns.Count, select.GetTable().GetName(), select.GetTable().GetName(), column.GetColumnName(), heading, type, type == 16 ? 2000 : type)
					: ColumnInfo.CreateFrom(columns.Count, source2.GetTableName(), column.GetTableName(), source2.GetColumnName(), heading, source2));
				values.Add(column);
			}
			List<KeyValuePair<object[], List<Dictionary<string, object>>>> result = new List<KeyValuePair<object[], List<Dictionary<string, object>>>>();
			HashSet<string> seen = new HashSet<string>();
			foreach (List<Dictionary<string, object>> group in groups) {
				object[] row = values.ConvertAll(v => Value(v, group)).ToArray();
				if (!select.IsDistinct() || seen.Add(string.Join("\u0001", System.Linq.Enumerable.Select(row, Text)))) {
					result.Add(new KeyValuePair<object[], List<Dictionary<string, object>>>(row, group));
				}
			}
			if (select.GetOrderBy() != null && select.GetOrderBy().Size() > 0) {
				List<KeyValuePair<SqlOrderSpec, int>> keys = new List<KeyValuePair<SqlOrderSpec, int>>();
				foreach (SqlOrderSpec order in select.GetOrderBy()) {
					SqlColumn by = order.GetExpr() as SqlColumn;
					keys.Add(new KeyValuePair<SqlOrderSpec, int>(order, by == null || by is SqlFormulaColumn || by.GetTableName() != null ? -1 : columns.FindIndex(c => string.Equals(c.GetColumnAlias(), by.GetColumnName(), StringComparison.OrdinalIgnoreCase))));
				}
				result = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(result, r => r, Comparer<KeyValuePair<object[], List<Dictionary<string, object>>>>.Create((x, y) => {
					foreach (KeyValuePair<SqlOrderSpec, int> key in keys) {
						int c = Compare(key.Value < 0 ? Value(key.Key.GetExpr(), x.Value) : x.Key[key.Value], key.Value < 0 ? Value(key.Key.GetExpr(), y.Value) : y.Key[key.Value]);
						if (c != 0) {
							return key.Key.GetOrder() == SortOrder.Desc ? -c : c;
						}
					}
					return 0;
				})));
			}
			ValueList<ChangeList> page = new ValueList<ChangeList>();
			int offset = Math.Max(select.GetOffset(), 0);
			int limit = select.GetLimit();
			for (int i = offset; i < result.Count && (limit < 0 || i < offset + limit); i++) {
				ChangeList row = new ChangeList();
				foreach (object value in result[i].Key) {
					row.Add(value);
				}
				page.Add(row);
			}
			return new ResultSetBuilder(connection, null).E(columns.ToArray(), page).n();
		}

		// The column of the tables read that the reference names (by table.column, else by name).
		private static ColumnInfo Find(List<KeyValuePair<string, ColumnInfo[]>> sources, SqlColumn column) {
			foreach (KeyValuePair<string, ColumnInfo[]> source in sources) {
				if (column.GetTableName() == null || string.Equals(column.GetTableName(), source.Key, StringComparison.OrdinalIgnoreCase)) {
					ColumnInfo info = Array.Find(source.Value, c => string.Equals(c.GetColumnName(), column.GetColumnName(), StringComparison.OrdinalIgnoreCase));
					if (info != null) {
						return info;
					}
				}
			}
			return null;
		}

		// An expression's value for a group of rows: an aggregate over them, UPPER and LOWER of
		// their argument, a column from the first row (by table.column, else by name), any other
		// expression as EvdeFen evaluates it.
		private static object Value(SqlExpression expression, List<Dictionary<string, object>> group) {
			SqlFormulaColumn formula = expression as SqlFormulaColumn;
			if (formula != null) {
				string name = formula.GetColumnName().ToUpperInvariant();
				SqlExpression argument = formula.GetParameters().Size() > 0 ? formula.GetParameters().Get(0) : null;
				if (formula.IsAggregate()) {
					List<object> values = new List<object>();
					foreach (Dictionary<string, object> row in group) {
						object value = argument == null || argument is SqlWildcardColumn ? "" : Value(argument, One(row));
						if (value != null) {
							values.Add(value);
						}
					}
					if (formula.IsDistinct()) {
						values = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Distinct(values));
					}
					if (name == "COUNT") {
						return values.Count;
					}
					if (values.Count == 0) {
						return null;
					}
					if (name == "MIN" || name == "MAX") {
						values.Sort(Compare);
						return name == "MIN" ? values[0] : values[values.Count - 1];
					}
					decimal sum = System.Linq.Enumerable.Sum(values, v => Convert.ToDecimal(v, System.Globalization.CultureInfo.InvariantCulture));
					return name == "SUM" ? sum : sum / values.Count;
				}
				if ((name == "UPPER" || name == "LOWER") && formula.GetParameters().Size() == 1) {
					string text = Text(Value(argument, group));
					return text == null ? null : name == "UPPER" ? text.ToUpperInvariant() : text.ToLowerInvariant();
				}
				throw new DataAccessException("", "The function " + formula.GetColumnName() + " cannot be worked out from the rows read.");
			}
			SqlColumn column = expression as SqlColumn;
			if (column != null && !(column is SqlConstantColumn)) {
				object value = null;
				if (group.Count > 0 && !(column.GetTableName() != null && group[0].TryGetValue(column.GetTableName() + "." + column.GetColumnName(), out value))) {
					group[0].TryGetValue(column.GetColumnName(), out value);
				}
				return value;
			}
			return expression.Evaluate().GetOriginalValue();
		}

		private static string Text(object value) {
			return value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		// Values compared as they were read (nulls first); values of different types as text.
		private static int Compare(object a, object b) {
			return a == null ? (b == null ? 0 : -1) : b == null ? 1 : a is IComparable && a.GetType() == b.GetType() ? ((IComparable)a).CompareTo(b) : string.CompareOrdinal(Text(a), Text(b));
		}

		// Whether the group of rows (a row alone for WHERE and ON) passes the condition: AND, OR
		// and NOT as written, each comparison with its columns and aggregates replaced by their values.
		private static bool Matches(SqlExpression condition, List<Dictionary<string, object>> group) {
			SqlCondition both = condition as SqlCondition;
			if (both != null) {
				return both.GetLogicOp() == SqlLogicalOperator.Or ? Matches(both.GetLeft(), group) || Matches(both.GetRight(), group) : Matches(both.GetLeft(), group) && Matches(both.GetRight(), group);
			}
			SqlConditionNot not = condition as SqlConditionNot;
			if (not != null) {
				return !Matches(not.GetCondition(), group);
			}
			SqlCriteria criteria = condition as SqlCriteria;
			if (criteria != null) {
				SqlCriteria bound = new SqlCriteria(Bind(criteria.GetLeft(), group), criteria.GetOperator(), criteria.GetCustomOp(), Bind(criteria.GetRight(), group));
				return bound.Evaluate().GetValueAsBool();
			}
			return condition.Evaluate().GetValueAsBool();
		}

		private static SqlExpression Bind(SqlExpression expression, List<Dictionary<string, object>> group) {
			SqlColumn column = expression as SqlColumn;
			if (column == null || column is SqlConstantColumn) {
				return expression;
			}
			return new SqlValueExpression(new SqlValue((object)Text(Value(column, group))));
		}

		internal dynamic a() { throw new NotImplementedException("ParameterSource.a"); }
	}
}
