using System;
using System.Globalization;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The forms in which the part reads values and names of the SQL tree: a value with a default
  /// for NULL, a date as the part's DateParser, a column's assigned value, a comparison's column
  /// names.
  /// </summary>
  internal static class SqlTreeExtensions {
    public static string GetValueAsString(this SqlValue value, string defaultValue) {
      return value.IsNull() ? defaultValue : value.GetValueAsString();
    }

    public static bool GetValueAsBool(this SqlValue value, bool defaultValue) {
      return value.IsNull() ? defaultValue : value.GetValueAsBool();
    }

    /// <summary>The value as a date, read as DateParser reads text.</summary>
    public static DateParser GetValueAsDate(this SqlValue value, SourceDataTimeFormats formats, CultureInfo culture) {
      return DateParser.D(Convert.ToString(value.GetOriginalValue(), culture), false, true);
    }

    /// <summary>The value an INSERT or UPDATE assigns to the column.</summary>
    public static SqlValue EvaluateValue(this SqlColumn column) {
      SqlExpression value = column.GetValueExpr();
      return value == null ? SqlValue.GetNullValueInstance() : value.Evaluate();
    }

    /// <summary>A copy of a parameter expression under another name.</summary>
    public static SqlValueExpression Clone(this SqlValueExpression expression, string parameterName) {
      return new SqlValueExpression(parameterName, expression.GetValue());
    }

    public static string GetResolvedLeftName(this SqlCriteria criteria) {
      SqlColumn column = criteria.GetLeft() as SqlColumn;
      return column == null ? null : column.GetColumnName();
    }

    public static string GetResolvedRightName(this SqlCriteria criteria) {
      SqlColumn column = criteria.GetRight() as SqlColumn;
      return column == null ? null : column.GetColumnName();
    }
  }
}
