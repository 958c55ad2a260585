using System;
using System.Globalization;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The forms of the SQL tree the part calls that EvdeFen.Sql does not hold: a value as the part's
  /// DateParser, and a parameter expression under another name.
  /// </summary>
  internal static class SqlTreeExtensions {
    /// <summary>The value as a date, read as DateParser reads text.</summary>
    public static DateParser GetValueAsDate(this SqlValue value, SourceDataTimeFormats formats, CultureInfo culture) {
      return DateParser.Parse(Convert.ToString(value.GetOriginalValue(), culture), false, true);
    }

    /// <summary>A copy of a parameter expression under another name.</summary>
    public static SqlValueExpression Clone(this SqlValueExpression expression, string parameterName) {
      return new SqlValueExpression(parameterName, expression.GetValue());
    }
  }
}
