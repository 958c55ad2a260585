using EvdeFen.Semantic.Options;
using EvdeFen;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Text;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Turns a statement on a REST table into the relative URL of the request: the WHERE conditions
	/// the service can filter on (AddFilter) and the ORDER BY it can sort by (AddOrderBy) go into the
	/// condition set F, then Execute picks the path and fills it. A path is a template such as
	/// "_apis/git/repositories/{repositoryId}/commits"; several paths are tried in order and the
	/// first whose {names} all have a condition is used.
	/// </summary>
	internal class QueryBuilder {
		// the statement, its kind and table
		protected SqlStatement O;
		protected EvdeFen.Sql.StatementType V;
		protected string C;
		protected TableInfo r;
		// the table's columns by name
		protected CacheDictionary<string, ColumnInfo> H = new CacheDictionary<string, ColumnInfo>(StringComparer.OrdinalIgnoreCase);
		// the conditions sent to the service, by parameter name
		protected CacheDictionary<string, ColumnCondition> F = new CacheDictionary<string, ColumnCondition>(StringComparer.OrdinalIgnoreCase);
		// page size and paging cursor
		protected int cxs;
		protected string cxr;
		private readonly ItemList<PendingCriterion> pending = new ItemList<PendingCriterion>();

		public virtual bool AddFilter(EvdeFen.Sql.ComparisonType comparisonType, ColumnDescriptor column, ColumnDescriptor valueColumn, bool boolean) {
			return default(bool);
		}

		public virtual bool AddOrderBy(EvdeFen.Sql.SqlOrderSpec order) {
			return default(bool);
		}

		public virtual String Execute() {
			return default(String);
		}

		public void SetStatement(SqlStatement statement) { O = statement; }
		public void QX(SqlStatement statement) { SetStatement(statement); }

		public void SetColumns(ColumnGroup columns) {
			H.Clear();
			if (columns == null) {
				return;
			}
			for (int i = 0; i < columns.y(); i++) {
				ColumnInfo column = columns.h(i);
				H.Put(column.GetColumnName(), column);
			}
		}
		public void QD(ColumnGroup columns) { SetColumns(columns); }

		public void SetTableName(string tableName) { C = tableName; }
		public void Qr(string tableName) { SetTableName(tableName); }

		public void SetStatementType(EvdeFen.Sql.StatementType type) { V = type; }
		public void Qo(EvdeFen.Sql.StatementType type) { SetStatementType(type); }

		public void SetTableInfo(TableInfo tableInfo) { r = tableInfo; }

		public void Qe(int pageSize) { cxs = pageSize; }
		public void QU(string cursor) { cxr = cursor; }

		public CacheDictionary<string, ColumnCondition> h() { return F; }
		public ItemList<PendingCriterion> L() { return pending; }

		/// <summary>
		/// Puts the statement's WHERE conditions and ORDER BY into the condition set.
		/// </summary>
		public void a() {
			F.Clear();
			if (O == null) {
				return;
			}
			PushCriteria(O.GetCriteria());
			SqlInsertStatement insert = O as SqlInsertStatement;
			if (insert != null) {
				// The inserted values fill the path's {names} (WorkItems' {projectId} and ${type}), under
				// their filter names, as BuildWriteBody does for the rows of an INSERT ... SELECT.
				for (int i = 0; i < insert.GetColumns().Size(); i++) {
					string name = insert.GetColumns().Get(i).GetColumnName();
					ColumnInfo info = H.Get(name);
					string value = ColumnLister.GetColumnValue(insert.GetColumns(), name);
					if (info == null || string.IsNullOrEmpty(value)) {
						continue;
					}
					string filterName = !StringUtil.QL(info.GetExtraInfo("other:filtername")) ? info.GetExtraInfo("other:filtername") : StringUtil.NormalizeName(name);
					if (!F.ContainsKey(filterName)) {
						F.Put(filterName, new ColumnCondition(info.GetColumnName(), value, EvdeFen.Sql.ComparisonType.EQUAL, null));
					}
				}
			}
			SqlQueryStatement query = O as SqlQueryStatement;
			if (query != null && query.GetOrderBy() != null) {
				for (int i = 0; i < query.GetOrderBy().Size(); i++) {
					AddOrderBy(query.GetOrderBy().Get(i));
				}
			}
		}

		/// <summary>
		/// The relative URL of the request.
		/// </summary>
		public string u() {
			return Execute();
		}

		/// <summary>
		/// Whether every condition of the criteria can be sent to the service; the condition set is
		/// left as it was.
		/// </summary>
		public bool T(SqlExpression criteria, object context, bool record) {
			CacheDictionary<string, ColumnCondition> saved = F;
			F = new CacheDictionary<string, ColumnCondition>(StringComparer.OrdinalIgnoreCase);
			try {
				return PushCriteria(criteria as SqlConditionNode);
			} finally {
				F = saved;
			}
		}

		/// <summary>
		/// Whether the service can sort by this column.
		/// </summary>
		public bool Ai(SqlOrderSpec order) {
			CacheDictionary<string, ColumnCondition> saved = F;
			F = new CacheDictionary<string, ColumnCondition>(StringComparer.OrdinalIgnoreCase);
			try {
				return AddOrderBy(order);
			} finally {
				F = saved;
			}
		}

		/// <summary>
		/// Whether the column is one of the table's columns.
		/// </summary>
		public bool v(SqlColumn column) {
			return column != null && H.ContainsKey(column.GetColumnName());
		}

		// AND-ed conditions are pushed one by one; OR and NOT stay with the engine. Returns whether
		// every condition was taken.
		private bool PushCriteria(SqlConditionNode node) {
			if (node == null) {
				return true;
			}
			SqlCondition condition = node as SqlCondition;
			if (condition != null) {
				if (condition.GetLogicOp() != SqlLogicalOperator.And) {
					return false;
				}
				bool pushedLeft = PushCriteria(condition.GetLeft());
				bool pushedRight = PushCriteria(condition.GetRight());
				return pushedLeft && pushedRight;
			}
			SqlCriteria criteria = node as SqlCriteria;
			if (criteria == null) {
				return false;
			}
			SqlColumn column = criteria.GetLeft() as SqlColumn;
			SqlExpression right = criteria.GetRight();
			if (column == null || right == null || right is SqlColumn) {
				return false;
			}
			ColumnInfo info = H.Get(column.GetColumnName());
			if (info == null) {
				return false;
			}
			ColumnDescriptor target = new ColumnDescriptor();
			target.name = column.GetColumnName();
			target.columnInfo = info;
			ColumnDescriptor value = new ColumnDescriptor();
			if (right is SqlExpressionList) {
				value.names = new ItemList<string>();
				foreach (SqlExpression item in ((SqlExpressionList)right).GetExprList()) {
					value.names.Add(ValueText(item));
				}
			} else {
				value.name = ValueText(right);
			}
			return AddFilter(criteria.GetOperator(), target, value, false);
		}

		private static string ValueText(SqlExpression expression) {
			SqlValue value = expression.Evaluate();
			return value == null ? null : value.GetValueAsString(null);
		}

		/// <summary>
		/// Fills the path that uses the most conditions among those whose {names} all have one (the
		/// first such path on a tie). With encode the values are
		/// URL-encoded; with partial a path may leave names empty; with query the conditions the
		/// path does not use follow as ?name=value&amp;...; with repeat those the path uses follow
		/// too. No matching path fails with code 400.
		/// </summary>
		public static string D(CacheDictionary<string, ColumnCondition> conditions, string[] paths, bool encode, bool partial, bool query, bool repeat) {
			if (paths == null || paths.Length == 0) {
				throw new DataAccessException("400", "The table has no request path.");
			}
			string filled = null;
			System.Collections.Generic.List<string> used = null;
			foreach (string path in paths) {
				if (path == null) {
					continue;
				}
				System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
				string candidate = FillPath(path.Trim(), conditions, encode, partial, names);
				if (candidate != null && (filled == null || names.Count > used.Count)) {
					filled = candidate;
					used = names;
				}
			}
			if (filled != null) {
				if (!query) {
					return filled;
				}
				StringBuilder text = new StringBuilder(filled);
				bool first = filled.IndexOf('?') < 0;
				foreach (string key in conditions.Keys) {
					if (!repeat && used.Exists(name => string.Equals(name, key, StringComparison.OrdinalIgnoreCase))) {
						continue;
					}
					string value = conditions.Get(key).v();
					if (value == null) {
						continue;
					}
					text.Append(first ? '?' : '&').Append(key).Append('=').Append(encode ? Uri.EscapeDataString(value) : value);
					first = false;
				}
				return text.ToString();
			}
			throw new DataAccessException("400", "The conditions given do not name every value a request path needs: " + string.Join(";", paths));
		}

		public static string BuildPath(CacheDictionary<string, ColumnCondition> conditions, string[] paths, bool encode, bool partial, bool query, bool repeat) {
			return D(conditions, paths, encode, partial, query, repeat);
		}

		private static string FillPath(string path, CacheDictionary<string, ColumnCondition> conditions, bool encode, bool partial, System.Collections.Generic.List<string> used) {
			StringBuilder text = new StringBuilder();
			int position = 0;
			while (position < path.Length) {
				int open = path.IndexOf('{', position);
				if (open < 0) {
					text.Append(path, position, path.Length - position);
					break;
				}
				int close = path.IndexOf('}', open);
				if (close < 0) {
					text.Append(path, position, path.Length - position);
					break;
				}
				text.Append(path, position, open - position);
				string name = path.Substring(open + 1, close - open - 1);
				ColumnCondition condition = conditions.Get(name);
				string value = condition == null ? null : condition.v();
				if (string.IsNullOrEmpty(value)) {
					if (!partial) {
						return null;
					}
				} else {
					text.Append(encode ? Uri.EscapeDataString(value) : value);
					used.Add(name);
				}
				position = close + 1;
			}
			return text.ToString();
		}
	}
}
