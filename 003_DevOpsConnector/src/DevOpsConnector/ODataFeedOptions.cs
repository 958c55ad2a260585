using System;
using System.Globalization;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A query read as OData: the handler hands over its settings (setters), T(statement) turns
	/// the SELECT into $select (y), $filter (M), $orderby (E) and says whether the LIMIT may go as
	/// $top (h). A WHERE term it cannot write (OR, LIKE, functions, parameters not bound) is left
	/// out of $filter, and the engine applies the WHERE to the rows; $top is then not sent.
	/// </summary>
	internal class ODataFeedOptions {
		private bool useGmt, convertToGmt, supportsFormulas, supportsLike, supportsGetOnPk, navigation;
		private string maxVersion, tableKind, navigationKind, navigationSegment, collectionFilterMode, version;
		private object serviceRoot, host, timeZone, dateTimePrefix, dateTimeSuffix, r;
		private ColumnGroup columns;
		private string select = "", filter = "", orderBy = "";
		private bool topAllowed = true;

		/// <summary>The table's columns, for the rows the handler prepares.</summary>
		internal ColumnGroup H { get; set; }

		internal void E(bool value) { useGmt = value; }
		internal void y(bool value) { convertToGmt = value; }
		internal void M(object value) { timeZone = value; }
		internal void w(object value) { dateTimePrefix = value; }
		internal void F(object value) { dateTimeSuffix = value; }
		internal void q(object value) { r = value; }
		internal void Tr(bool value) { supportsFormulas = value; }
		internal void TA(bool value) { supportsLike = value; }
		internal void Tk(string value) { maxVersion = value; }
		internal void TO(bool value) { supportsGetOnPk = value; }
		internal void Tn(string value) { tableKind = value; }
		internal void b(string value) { collectionFilterMode = value; }
		internal void n(ColumnGroup value) { columns = value; H = value; }
		internal void k(string value) { version = value; }
		internal void O(object value) { serviceRoot = value; }
		internal void G(object value) { host = value; }
		internal void v(bool value) { navigation = value; }
		internal void TD(string value) { navigationKind = value; }
		internal void TT(string value) { navigationSegment = value; }

		/// <summary>The $select list ("" for every property).</summary>
		internal string y() { return select; }
		/// <summary>The $filter.</summary>
		internal string M() { return filter; }
		/// <summary>The $orderby.</summary>
		internal string E() { return orderBy; }
		/// <summary>The count mode: none is asked for here.</summary>
		internal string T() { return ""; }
		/// <summary>Whether the query's LIMIT may be sent as $top: the service then does all the query's work.</summary>
		internal bool h() { return topAllowed; }
		/// <summary>The $apply: none is built here.</summary>
		internal string n() { return ""; }
		/// <summary>The $expand: none is built here.</summary>
		internal string J() { return ""; }
		/// <summary>A prebuilt search URL: none, the entity set's address is read with the options.</summary>
		internal string pQ(string feedUrl, string entitySet, string href) { return ""; }

		/// <summary>
		/// Reads the SELECT: plain columns become $select, the WHERE's terms $filter, plain ORDER BY
		/// columns $orderby.
		/// </summary>
		internal void T(SqlQueryStatement statement) {
			select = "";
			filter = "";
			orderBy = "";
			bool plain = statement.GetGroupBy() == null || statement.GetGroupBy().Size() == 0;
			plain = plain && !statement.IsDistinct() && statement.GetTable() != null && statement.GetTable().GetJoin() == null;
			SqlTextBuilder names = new SqlTextBuilder();
			foreach (SqlColumn column in statement.GetColumns()) {
				SqlGeneralColumn general = column as SqlGeneralColumn;
				if (general == null || column is SqlWildcardColumn) {
					names = null;
					if (!(column is SqlWildcardColumn)) plain = false;
					break;
				}
				names.Uj((names.L() > 0 ? "," : "") + FeedName(general.GetColumnName()));
			}
			if (names != null) select = names.ToString();
			SqlConditionNode criteria = statement.GetCriteria();
			if (criteria != null) {
				bool complete = true;
				filter = Filter(criteria, ref complete) ?? "";
				if (!complete) plain = false;
			}
			SqlCollection<SqlOrderSpec> order = statement.GetOrderBy();
			if (order != null && order.Size() > 0) {
				SqlTextBuilder specs = new SqlTextBuilder();
				foreach (SqlOrderSpec spec in order) {
					SqlGeneralColumn column = spec.GetExpr() as SqlGeneralColumn;
					if (column == null) {
						specs = null;
						plain = false;
						break;
					}
					specs.Uj((specs.L() > 0 ? "," : "") + FeedName(column.GetColumnName()) + (spec.GetOrder() == SortOrder.Desc ? " desc" : " asc"));
				}
				if (specs != null) orderBy = specs.ToString();
			}
			topAllowed = plain;
		}

		/// <summary>
		/// The $filter of an AND chain; a term that cannot be written is left out (complete false).
		/// </summary>
		private string Filter(SqlConditionNode node, ref bool complete) {
			SqlCondition condition = node as SqlCondition;
			if (condition != null && condition.GetLogicOp() == SqlLogicalOperator.And) {
				string left = Filter(condition.GetLeft(), ref complete);
				string right = Filter(condition.GetRight(), ref complete);
				if (StringUtil.QL(left)) return right;
				if (StringUtil.QL(right)) return left;
				return left + " and " + right;
			}
			SqlCriteria criteria = node as SqlCriteria;
			string term = criteria == null ? null : Term(criteria);
			if (term == null) complete = false;
			return term;
		}

		private string Term(SqlCriteria criteria) {
			ComparisonType op = criteria.GetOperator();
			SqlGeneralColumn column = criteria.GetLeft() as SqlGeneralColumn;
			SqlExpression value = criteria.GetRight();
			if (column == null && criteria.GetRight() is SqlGeneralColumn) {
				column = (SqlGeneralColumn)criteria.GetRight();
				value = criteria.GetLeft();
				op = Swap(op);
			}
			if (column == null) return null;
			if (op == ComparisonType.IS_NULL) return FeedName(column.GetColumnName()) + " eq null";
			if (op == ComparisonType.IS_NOT_NULL) return FeedName(column.GetColumnName()) + " ne null";
			string name = Operator(op);
			SqlValueExpression constant = value as SqlValueExpression;
			if (name == null || constant == null || (constant.IsParameter() && !constant.IsBound())) return null;
			string literal = Literal(constant.Evaluate());
			return literal == null ? null : FeedName(column.GetColumnName()) + " " + name + " " + literal;
		}

		private static ComparisonType Swap(ComparisonType op) {
			switch (op) {
				case ComparisonType.BIGGER: return ComparisonType.SMALLER;
				case ComparisonType.BIGGER_EQUAL: return ComparisonType.SMALLER_EQUAL;
				case ComparisonType.SMALLER: return ComparisonType.BIGGER;
				case ComparisonType.SMALLER_EQUAL: return ComparisonType.BIGGER_EQUAL;
				default: return op;
			}
		}

		private static string Operator(ComparisonType op) {
			switch (op) {
				case ComparisonType.EQUAL: return "eq";
				case ComparisonType.NOT_EQUAL: return "ne";
				case ComparisonType.BIGGER: return "gt";
				case ComparisonType.BIGGER_EQUAL: return "ge";
				case ComparisonType.SMALLER: return "lt";
				case ComparisonType.SMALLER_EQUAL: return "le";
				default: return null;
			}
		}

		private string Literal(SqlValue value) {
			if (value == null || value.IsNull()) return "null";
			switch (value.GetValueType()) {
				case SqlValueType.STRING: return "'" + value.GetValueAsString().Replace("'", "''") + "'";
				case SqlValueType.NUMBER:
				case SqlValueType.INT: return Convert.ToString(value.GetOriginalValue(), CultureInfo.InvariantCulture);
				case SqlValueType.BOOLEAN: return value.GetValueAsBool() ? "true" : "false";
				case SqlValueType.DATETIME: return dateTimePrefix + value.GetValueAsDate().ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture) + dateTimeSuffix;
				default: return null;
			}
		}

		/// <summary>The feed's name of a column: its other:internalname, else the column name.</summary>
		private string FeedName(string columnName) {
			ColumnInfo column = columns == null || !columns.P(columnName) ? null : columns.GetColumn(columnName);
			return column == null ? columnName : StringUtil.yG(column.GetExtraInfo("other:internalname"), column.GetColumnName());
		}
	}
}
