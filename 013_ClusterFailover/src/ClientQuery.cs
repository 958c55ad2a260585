using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// What the API cannot do for a SELECT, done on the rows it returned: the WHERE (comparisons,
  /// LIKE, IN, IS [NOT] NULL under AND, OR and NOT), GROUP BY with COUNT, SUM, AVG, MIN and MAX,
  /// ORDER BY, OFFSET/LIMIT and the selected columns. Text compares without regard to case; values that read as numbers or dates compare
  /// as such.
  /// </summary>
  internal static class ClientQuery {
    public static RowResultSet Apply(SqlQueryStatement select, RowResultSet result) {
      ColumnInfo[] columns = result.GetMetadata();
      List<object[]> rows = new List<object[]>();
      foreach (object[] row in result.GetRows()) {
        if (select.GetCriteria() == null || IsTrue(select.GetCriteria(), columns, row))
          rows.Add(row);
      }
      if (IsAggregateQuery(select)) {
        RowResultSet grouped = Aggregate(select, columns, rows);
        columns = grouped.GetMetadata();
        rows = new List<object[]>(grouped.GetRows());
      }
      SqlCollection<SqlOrderSpec> order = select.GetOrderBy();
      if (order != null && order.Size() > 0) {
        List<object[]> sorted = new List<object[]>(rows);
        rows = StableSort(sorted, (a, b) => {
          for (int i = 0; i < order.Size(); i++) {
            int c = Compare(ValueOf(order.Get(i).GetExpr(), columns, a), ValueOf(order.Get(i).GetExpr(), columns, b));
            if (c != 0)
              return order.Get(i).GetOrder() == SortOrder.Desc ? -c : c;
          }
          return 0;
        });
      }
      int offset = Math.Max(0, select.GetOffset());
      int limit = select.GetLimit();
      if (offset > 0 || limit >= 0) {
        List<object[]> page = new List<object[]>();
        for (int i = offset; i < rows.Count && (limit < 0 || page.Count < limit); i++)
          page.Add(rows[i]);
        rows = page;
      }
      return IsAggregateQuery(select) ? new RowResultSet(columns, rows, -1) : Project(select, columns, rows);
    }

    private static bool IsAggregateQuery(SqlQueryStatement select) {
      if (select.GetGroupBy() != null && select.GetGroupBy().Size() > 0)
        return true;
      foreach (SqlColumn column in select.GetColumns()) {
        if (column is SqlFormulaColumn && ((SqlFormulaColumn)column).IsAggregate())
          return true;
      }
      return false;
    }

    /// <summary>
    /// One row per group of the GROUP BY values (one for all rows without GROUP BY, even none),
    /// holding the selected columns: an aggregate over the group, a plain column from its first row.
    /// </summary>
    private static RowResultSet Aggregate(SqlQueryStatement select, ColumnInfo[] columns, List<object[]> rows) {
      List<List<object[]>> groups = new List<List<object[]>>();
      Dictionary<string, List<object[]>> byKey = new Dictionary<string, List<object[]>>(StringComparer.OrdinalIgnoreCase);
      foreach (object[] row in rows) {
        System.Text.StringBuilder key = new System.Text.StringBuilder();
        foreach (SqlExpression by in select.GetGroupBy()) {
          object value = ValueOf(by, columns, row);
          key.Append(IsNull(value) ? "\u0000" : "\u0001" + Convert.ToString(value, CultureInfo.InvariantCulture)).Append('\u0002');
        }
        List<object[]> group;
        if (!byKey.TryGetValue(key.ToString(), out group)) {
          group = new List<object[]>();
          byKey.Add(key.ToString(), group);
          groups.Add(group);
        }
        group.Add(row);
      }
      if (groups.Count == 0 && select.GetGroupBy().Size() == 0)
        groups.Add(new List<object[]>());
      List<ColumnInfo> chosen = new List<ColumnInfo>();
      foreach (SqlColumn column in select.GetColumns()) {
        SqlFormulaColumn formula = column as SqlFormulaColumn;
        string name = column.HasAlias() ? column.GetAlias() : column.GetColumnName();
        if (formula != null && formula.IsAggregate()) {
          System.Data.DbType type = formula.GetColumnName().ToUpperInvariant() == "COUNT" ? System.Data.DbType.Int64 : System.Data.DbType.Decimal;
          chosen.Add(new ColumnInfo(chosen.Count, null, null, column.GetColumnName(), name, (int)type, 0));
          continue;
        }
        int at = IndexOf(columns, column.GetColumnName());
        if (at < 0)
          throw new XeroException("Xero", "The column '" + column.GetColumnName() + "' does not exist.");
        chosen.Add(ColumnInfo.CreateFrom(chosen.Count, columns[at].GetTableName(), columns[at].GetTableAlias(), columns[at].GetColumnName(), name, columns[at]));
      }
      List<object[]> result = new List<object[]>();
      foreach (List<object[]> group in groups) {
        object[] values = new object[chosen.Count];
        for (int i = 0; i < chosen.Count; i++) {
          SqlFormulaColumn formula = select.GetColumns().Get(i) as SqlFormulaColumn;
          values[i] = formula != null && formula.IsAggregate() ? AggregateOf(formula, columns, group)
            : group.Count == 0 ? null : group[0][IndexOf(columns, select.GetColumns().Get(i).GetColumnName())];
        }
        result.Add(values);
      }
      return new RowResultSet(chosen.ToArray(), result, -1);
    }

    /// <summary>COUNT counts rows (*) or non-null values; SUM and AVG add numbers; MIN and MAX order as Compare does. NULL over no values, but COUNT 0.</summary>
    private static object AggregateOf(SqlFormulaColumn formula, ColumnInfo[] columns, List<object[]> group) {
      SqlExpression argument = formula.GetParameters().Size() > 0 ? formula.GetParameters().Get(0) : null;
      List<object> values = new List<object>();
      foreach (object[] row in group) {
        object value = argument == null || argument is SqlWildcardColumn ? (object)row : ValueOf(argument, columns, row);
        if (!IsNull(value) && !(formula.IsDistinct() && values.Exists(v => Compare(v, value) == 0)))
          values.Add(value);
      }
      string function = formula.GetColumnName().ToUpperInvariant();
      if (function == "COUNT")
        return (long)values.Count;
      if (values.Count == 0)
        return null;
      if (function == "MIN" || function == "MAX") {
        object best = values[0];
        foreach (object value in values) {
          if (function == "MIN" ? Compare(value, best) < 0 : Compare(value, best) > 0)
            best = value;
        }
        return best;
      }
      decimal sum = 0;
      foreach (object value in values)
        sum += decimal.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture);
      return function == "SUM" ? sum : sum / values.Count;
    }

    private static RowResultSet Project(SqlQueryStatement select, ColumnInfo[] columns, List<object[]> rows) {
      List<ColumnInfo> chosen = new List<ColumnInfo>();
      List<int> positions = new List<int>();
      foreach (SqlColumn column in select.GetColumns()) {
        if (column is SqlWildcardColumn) {
          for (int i = 0; i < columns.Length; i++) {
            chosen.Add(columns[i]);
            positions.Add(i);
          }
          continue;
        }
        int at = IndexOf(columns, column.GetColumnName());
        if (at < 0)
          throw new XeroException("Xero", "The column '" + column.GetColumnName() + "' does not exist.");
        ColumnInfo source = columns[at];
        chosen.Add(column.HasAlias() ? ColumnInfo.CreateFrom(chosen.Count, source.GetTableName(), source.GetTableAlias(), source.GetColumnName(), column.GetAlias(), source) : source);
        positions.Add(at);
      }
      List<object[]> projected = new List<object[]>();
      foreach (object[] row in rows) {
        object[] values = new object[positions.Count];
        for (int i = 0; i < positions.Count; i++)
          values[i] = row[positions[i]];
        projected.Add(values);
      }
      return new RowResultSet(chosen.ToArray(), projected, -1);
    }

    private static bool IsTrue(SqlExpression condition, ColumnInfo[] columns, object[] row) {
      if (condition is SqlCondition) {
        SqlCondition c = (SqlCondition)condition;
        bool left = IsTrue(c.GetLeft(), columns, row);
        if (c.GetLogicOp() == SqlLogicalOperator.And)
          return left && IsTrue(c.GetRight(), columns, row);
        return left || IsTrue(c.GetRight(), columns, row);
      }
      if (condition is SqlConditionNot)
        return !IsTrue(((SqlConditionNot)condition).GetCondition(), columns, row);
      SqlCriteria test = condition as SqlCriteria;
      if (test == null)
        return condition.IsEvaluatable() && condition.Evaluate().GetValueAsBool();
      object left1 = ValueOf(test.GetLeft(), columns, row);
      switch (test.GetOperator()) {
        case ComparisonType.IS:
          return IsNull(left1);
        case ComparisonType.IS_NOT:
          return !IsNull(left1);
        case ComparisonType.IN:
        case ComparisonType.NOT_IN: {
          bool found = false;
          SqlExpression right = test.GetRight();
          SqlExpression[] items = right is SqlExpressionList ? ((SqlExpressionList)right).GetExprList() : new SqlExpression[] { right };
          foreach (SqlExpression item in items) {
            if (!IsNull(left1) && Compare(left1, ValueOf(item, columns, row)) == 0)
              found = true;
          }
          return test.GetOperator() == ComparisonType.IN ? found : !found;
        }
      }
      object right1 = ValueOf(test.GetRight(), columns, row);
      if (IsNull(left1) || IsNull(right1))
        return false;
      int compare = test.GetOperator() == ComparisonType.LIKE ? 0 : Compare(left1, right1);
      switch (test.GetOperator()) {
        case ComparisonType.EQUAL: return compare == 0;
        case ComparisonType.NOT_EQUAL: return compare != 0;
        case ComparisonType.BIGGER: return compare > 0;
        case ComparisonType.BIGGER_EQUAL: return compare >= 0;
        case ComparisonType.SMALLER: return compare < 0;
        case ComparisonType.SMALLER_EQUAL: return compare <= 0;
        case ComparisonType.LIKE: return Like(Convert.ToString(left1, CultureInfo.InvariantCulture), Convert.ToString(right1, CultureInfo.InvariantCulture));
      }
      throw new XeroException("Xero", "The operator " + test.GetOperatorAsString() + " cannot be evaluated on the client.");
    }

    private static object ValueOf(SqlExpression expression, ColumnInfo[] columns, object[] row) {
      SqlColumn column = expression as SqlColumn;
      if (column != null && !(column is SqlWildcardColumn) && IndexOf(columns, column.GetColumnName()) >= 0)
        return row[IndexOf(columns, column.GetColumnName())];
      if (expression != null && expression.IsEvaluatable()) {
        SqlValue value = expression.Evaluate();
        return value == null || value.IsNull() ? null : value.GetOriginalValue();
      }
      throw new XeroException("Xero", "The expression " + expression + " cannot be evaluated on the client.");
    }

    private static int IndexOf(ColumnInfo[] columns, string name) {
      for (int i = 0; i < columns.Length; i++) {
        if (StringHelper2.EqualsIgnoreCase(columns[i].GetColumnName(), name) || StringHelper2.EqualsIgnoreCase(columns[i].GetColumnAlias(), name))
          return i;
      }
      return -1;
    }

    private static bool IsNull(object value) {
      return value == null || value is DBNull;
    }

    /// <summary>Orders two values: nulls first, then as numbers, as dates, or as text ignoring case.</summary>
    internal static int Compare(object a, object b) {
      if (IsNull(a) || IsNull(b))
        return IsNull(a) ? (IsNull(b) ? 0 : -1) : 1;
      string x = Convert.ToString(a, CultureInfo.InvariantCulture);
      string y = Convert.ToString(b, CultureInfo.InvariantCulture);
      decimal m, n;
      if (decimal.TryParse(x, NumberStyles.Any, CultureInfo.InvariantCulture, out m) && decimal.TryParse(y, NumberStyles.Any, CultureInfo.InvariantCulture, out n))
        return m.CompareTo(n);
      DateTime d, e;
      if (x.Length >= 8 && y.Length >= 8 && DateTime.TryParse(x, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
          && DateTime.TryParse(y, CultureInfo.InvariantCulture, DateTimeStyles.None, out e))
        return d.CompareTo(e);
      return string.Compare(x, y, StringComparison.OrdinalIgnoreCase);
    }

    private static bool Like(string value, string pattern) {
      string regex = "^" + Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$";
      return Regex.IsMatch(value, regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
    }

    private static List<object[]> StableSort(List<object[]> rows, Comparison<object[]> compare) {
      List<KeyValuePair<int, object[]>> keyed = new List<KeyValuePair<int, object[]>>();
      for (int i = 0; i < rows.Count; i++)
        keyed.Add(new KeyValuePair<int, object[]>(i, rows[i]));
      keyed.Sort((a, b) => {
        int c = compare(a.Value, b.Value);
        return c != 0 ? c : a.Key.CompareTo(b.Key);
      });
      return keyed.ConvertAll(p => p.Value);
    }
  }
}
