using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// Reads the part needs from statements and metadata: a table's record and columns through the
  /// connection, and the values a WHERE gives a column.
  /// </summary>
  internal static class SqlExpressionHelper {
    /// <summary>
    /// The metadata record of a table, through the connection. A table the connection does not
    /// know fails with a XeroException.
    /// </summary>
    public static TableInfo GetTable(IDataConnection connection, string catalog, string schema, string table, bool includeViews, bool exact) {
      TableInfo[] tables = connection.GetTables(catalog, schema, table);
      if ((tables == null || tables.Length == 0) && includeViews)
        tables = connection.GetViews(catalog, schema, table);
      if (tables != null) {
        foreach (TableInfo info in tables) {
          if (!exact || StringHelper2.EqualsIgnoreCase(info.GetTableName(), table))
            return info;
        }
      }
      throw new XeroException("Xero", "The table '" + table + "' does not exist.");
    }

    /// <summary>The columns of a table, through the connection.</summary>
    public static ColumnInfo[] GetColumns(IDataConnection connection, string catalog, string schema, string table) {
      return connection.GetColumns(catalog, schema, table);
    }

    public static ColumnMetadataCollection GetTableMetadata(IDataConnection connection, string catalog, string schema, string table) {
      return new ColumnMetadataCollection(GetColumns(connection, catalog, schema, table));
    }

    /// <summary>
    /// The value a criteria tree sets a column to with "=": found under AND only, since under OR no
    /// single value holds for every row. Null when there is none.
    /// </summary>
    public static string GetEqualValue(SqlExpression criteria, string column) {
      if (criteria is SqlCondition) {
        SqlCondition condition = (SqlCondition)criteria;
        if (condition.GetLogicOp() != SqlLogicalOperator.And)
          return null;
        return GetEqualValue(condition.GetLeft(), column) ?? GetEqualValue(condition.GetRight(), column);
      }
      SqlCriteria test = criteria as SqlCriteria;
      if (test == null || test.GetOperator() != ComparisonType.EQUAL)
        return null;
      SqlExpression value = ValueOf(test, column);
      if (value == null || !value.IsEvaluatable())
        return null;
      SqlValue result = value.Evaluate();
      return result == null || result.IsNull() ? null : result.GetValueAsString();
    }

    /// <summary>
    /// Adds to the list every value a criteria tree compares a column with by "=" or IN, under AND
    /// and under OR.
    /// </summary>
    public static void CollectValues(SqlExpression criteria, ChannelList<string> values, string column) {
      if (criteria is SqlCondition) {
        SqlCondition condition = (SqlCondition)criteria;
        CollectValues(condition.GetLeft(), values, column);
        CollectValues(condition.GetRight(), values, column);
        return;
      }
      SqlCriteria test = criteria as SqlCriteria;
      if (test == null || (test.GetOperator() != ComparisonType.EQUAL && test.GetOperator() != ComparisonType.IN))
        return;
      SqlExpression value = ValueOf(test, column);
      SqlExpression[] items = value is SqlExpressionList ? ((SqlExpressionList)value).GetExprList() : new SqlExpression[] { value };
      foreach (SqlExpression item in items) {
        if (item == null || !item.IsEvaluatable())
          continue;
        SqlValue result = item.Evaluate();
        if (result != null && !result.IsNull() && !values.Contains(result.GetValueAsString()))
          values.Add(result.GetValueAsString());
      }
    }

    /// <summary>The side of a comparison facing the named column, or null when the column is on neither side.</summary>
    private static SqlExpression ValueOf(SqlCriteria test, string column) {
      SqlGeneralColumn left = test.GetLeft() as SqlGeneralColumn;
      SqlGeneralColumn right = test.GetRight() as SqlGeneralColumn;
      if (left != null && StringHelper2.EqualsIgnoreCase(left.GetColumnName(), column))
        return test.GetRight();
      if (right != null && StringHelper2.EqualsIgnoreCase(right.GetColumnName(), column))
        return test.GetLeft();
      return null;
    }
  }
}
