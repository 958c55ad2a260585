using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// What ExecutionModel knows of a query the service cannot run whole: the evaluation (c, with
	/// whether nothing of it is supported) and the push-down (w). A SELECT * of one table whose
	/// other parts the service runs goes to the service as it is: the service returns every column
	/// of the table. A plain SELECT of one table that the service runs only in part reads what the
	/// service filters and applies the WHERE, DISTINCT, a lone COUNT, ORDER BY and LIMIT here.
	/// Anything else is left to local decomposition (w returns null).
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
			if (unsupported || select == null || select.IsJoinQuery() || select.GetTable() == null || select.GetTable().IsNestedQueryTable()) {
				return null;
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

		// A plain SELECT of one table the service runs only in part (a filter it takes in part,
		// an order or a limit it cannot apply): the service reads every column of the rows its
		// part of the filter (the AND-ed conditions it can send) lets through; the whole WHERE,
		// DISTINCT, a lone COUNT, ORDER BY (by columns) and LIMIT/OFFSET are applied here. Grouping
		// and other formulas stay with local decomposition.
		private IResultSet FilterHere(IDataStatement dataStatement, QueryParameterCollection parameters, ExecutionModel model) {
			SqlSelectStatement select = (SqlSelectStatement)statement;
			if (select.GetGroupBy() != null && select.GetGroupBy().Size() > 0 || select.GetHavingClause() != null
				|| select.GetLimitExpr() != null && select.GetLimit() < 0 || select.GetOffsetExpr() != null && select.GetOffset() < 0) {
				return null;
			}
			SqlFormulaColumn count = Count(select);
			foreach (SqlColumn column in select.GetColumns()) {
				if (column.GetType() != typeof(SqlGeneralColumn) && !(column is SqlWildcardColumn) && column != count) {
					return null;
				}
			}
			if (select.GetOrderBy() != null) {
				foreach (SqlOrderSpec order in select.GetOrderBy()) {
					if (order.GetResolvedColumnName() == null) {
						return null;
					}
				}
			}
			SqlParser pushed = SqlParser.Parse(dataStatement.GetQuery().GetQuery().GetOriginal());
			SqlQueryStatement read = pushed.GetSelect();
			read.GetColumns().Clear();
			read.GetColumns().Add(new SqlWildcardColumn(read.GetTable()));
			read.SetOrderBy(null);
			read.SetLimitExpr(null);
			read.SetOffsetExpr(null);
			IDataAccess next = model.GetNext();
			IDataStatement readStatement = next.CreateStatement(new SQLQuery(pushed, dataStatement.GetQuery().GetCommandType()));
			IResultSet rows = next.ExecuteQuery(readStatement, parameters, 0);
			ColumnInfo[] columns = rows.GetMetadata();
			List<KeyValuePair<object[], MutableRow>> kept = new List<KeyValuePair<object[], MutableRow>>();
			try {
				while (rows.Next()) {
					MutableRow row = new MutableRow();
					object[] values = new object[columns.Length];
					for (int i = 0; i < columns.Length; i++) {
						values[i] = rows.GetValue(i);
						row.SetAttr(columns[i].GetColumnName(), values[i] == null ? null : Convert.ToString(values[i], System.Globalization.CultureInfo.InvariantCulture));
					}
					if (select.GetCriteria() == null || Matches(select.GetCriteria(), row)) {
						kept.Add(new KeyValuePair<object[], MutableRow>(values, row));
					}
				}
			} finally {
				rows.Close();
				readStatement.Close();
			}
			if (count != null) {
				// SELECT COUNT(*) (or COUNT(column): the rows where it is not null): one row.
				SqlColumn counted = count.GetParameters().Size() == 1 ? count.GetParameters().Get(0) as SqlColumn : null;
				int n = counted == null || counted is SqlWildcardColumn ? kept.Count : System.Linq.Enumerable.Count(kept, r => r.Value.GetAttr(counted.GetColumnName()) != null);
				MutableRow total = new MutableRow();
				total.SetAttr(count.GetColumnName(), n.ToString(System.Globalization.CultureInfo.InvariantCulture));
				ItemList<DataRow2> one = new ItemList<DataRow2>();
				one.Add(total);
				ConstantResultSet counts = new ConstantResultSet((DataConnection)connection, select, one);
				counts.SetColumnResolver(new ColumnInfoFactory(new[] { new ColumnInfo(select.GetTable().GetName(), select.GetTable().GetName(), count.GetColumnName(), count.HasAlias() ? count.GetAlias() : count.GetColumnName(), 11, 11) }));
				return counts;
			}
			if (select.IsDistinct()) {
				HashSet<string> seen = new HashSet<string>();
				kept = kept.FindAll(r => seen.Add(DistinctKey(select, columns, r.Value)));
			}
			if (select.GetOrderBy() != null && select.GetOrderBy().Size() > 0) {
				kept = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(kept, r => r, new RowOrder(select.GetOrderBy(), columns)));
			}
			ItemList<DataRow2> result = new ItemList<DataRow2>();
			int offset = Math.Max(select.GetOffset(), 0);
			int limit = select.GetLimit();
			for (int i = offset; i < kept.Count && (limit < 0 || i < offset + limit); i++) {
				result.Add(kept[i].Value);
			}
			ConstantResultSet resultSet = new ConstantResultSet((DataConnection)connection, select, result);
			resultSet.SetColumnResolver(new ColumnInfoFactory(columns));
			return resultSet;
		}

		// The select list's only column when it is COUNT(*) or COUNT(column) (no DISTINCT, no OVER).
		private static SqlFormulaColumn Count(SqlSelectStatement select) {
			SqlFormulaColumn formula = select.GetColumns().Size() == 1 ? select.GetColumns().Get(0) as SqlFormulaColumn : null;
			if (formula == null || !StringUtil.yr(formula.GetColumnName(), "COUNT") || formula.GetOverClause() != null || select.IsDistinct()
				|| formula.GetParameters().Size() != 1 || !(formula.GetParameters().Get(0) is SqlColumn)) {
				return null;
			}
			return formula;
		}

		// The values of the selected columns (every column for a wildcard), as one text.
		private static string DistinctKey(SqlSelectStatement select, ColumnInfo[] columns, MutableRow row) {
			System.Text.StringBuilder key = new System.Text.StringBuilder();
			foreach (SqlColumn column in select.GetColumns()) {
				if (column is SqlWildcardColumn) {
					foreach (ColumnInfo info in columns) {
						key.Append(row.GetAttr(info.GetColumnName())).Append('\u0001');
					}
				} else {
					key.Append(row.GetAttr(column.GetColumnName())).Append('\u0001');
				}
			}
			return key.ToString();
		}

		// Rows in the order of ORDER BY: each column's values compared as they were read (nulls
		// first), a stable sort keeping the service's order among equals.
		private sealed class RowOrder : IComparer<KeyValuePair<object[], MutableRow>> {
			private readonly List<KeyValuePair<int, bool>> keys = new List<KeyValuePair<int, bool>>();

			public RowOrder(SqlCollection<SqlOrderSpec> orderBy, ColumnInfo[] columns) {
				foreach (SqlOrderSpec order in orderBy) {
					int index = Array.FindIndex(columns, c => string.Equals(c.GetColumnName(), order.GetResolvedColumnName(), StringComparison.OrdinalIgnoreCase));
					if (index < 0) {
						throw new DataAccessException("Column Not Found", "Invalid column name '" + order.GetResolvedColumnName() + "'.");
					}
					keys.Add(new KeyValuePair<int, bool>(index, order.GetOrder() == SortOrder.Desc));
				}
			}

			public int Compare(KeyValuePair<object[], MutableRow> x, KeyValuePair<object[], MutableRow> y) {
				foreach (KeyValuePair<int, bool> key in keys) {
					object a = x.Key[key.Key], b = y.Key[key.Key];
					int c = a == null ? (b == null ? 0 : -1) : b == null ? 1 : a is IComparable && a.GetType() == b.GetType() ? ((IComparable)a).CompareTo(b) : string.CompareOrdinal(Convert.ToString(a), Convert.ToString(b));
					if (c != 0) {
						return key.Value ? -c : c;
					}
				}
				return 0;
			}
		}

		// Whether the row passes the condition: AND, OR and NOT as written, each comparison with
		// its columns replaced by the row's values.
		private static bool Matches(SqlExpression condition, MutableRow row) {
			SqlCondition both = condition as SqlCondition;
			if (both != null) {
				return both.GetLogicOp() == SqlLogicalOperator.Or ? Matches(both.GetLeft(), row) || Matches(both.GetRight(), row) : Matches(both.GetLeft(), row) && Matches(both.GetRight(), row);
			}
			SqlConditionNot not = condition as SqlConditionNot;
			if (not != null) {
				return !Matches(not.GetCondition(), row);
			}
			SqlCriteria criteria = condition as SqlCriteria;
			if (criteria != null) {
				SqlCriteria bound = new SqlCriteria(Bind(criteria.GetLeft(), row), criteria.GetOperator(), criteria.GetCustomOp(), Bind(criteria.GetRight(), row));
				return bound.Evaluate().GetValueAsBool();
			}
			return condition.Evaluate().GetValueAsBool();
		}

		private static SqlExpression Bind(SqlExpression expression, MutableRow row) {
			SqlColumn column = expression as SqlColumn;
			if (column == null || column is SqlConstantColumn) {
				return expression;
			}
			return new SqlValueExpression(new SqlValue((object)row.GetAttr(column.GetColumnName())));
		}

		internal dynamic a() { throw new NotImplementedException("ParameterSource.a"); }
	}
}
