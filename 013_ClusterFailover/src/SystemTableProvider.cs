using System;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The base of the system tables that GetSchema reads (sys_tablecolumns, sys_primarykeys...):
  /// their columns (Columns; the first FixedColumnCount fixed, then the CustomColumns), the filters a
  /// statement puts on them, and their rows read through the data access.
  /// </summary>
  internal abstract class SystemTableProvider {
    private readonly string name;
    /// <summary>The columns of the table.</summary>
    protected internal ColumnInfo[] Columns = new ColumnInfo[0];
    /// <summary>The number of fixed columns.</summary>
    protected internal int FixedColumnCount;
    /// <summary>The customised columns, after the fixed ones.</summary>
    protected internal ColumnDefinition[] CustomColumns = new ColumnDefinition[0];
    /// <summary>The columns that rows are read with, once InitializeColumns has run.</summary>
    protected internal ColumnInfo[] RowColumns = new ColumnInfo[0];

    protected SystemTableProvider(string name) {
      this.name = name;
    }

    public string GetName() {
      return name;
    }

    public ColumnInfo[] GetColumns() {
      return RowColumns;
    }

    /// <summary>Adds the customised columns after the fixed ones; derived tables set the fixed ones first.</summary>
    public virtual void InitializeColumns() {
      for (int i = 0; i < CustomColumns.Length && FixedColumnCount + i < Columns.Length; i++)
        Columns[FixedColumnCount + i] = TextColumn(FixedColumnCount + i, CustomColumns[i].Name, 2000);
      RowColumns = Columns;
    }

    public abstract ChannelList<IRequestContext> ReadRows(IDataAccess dataAccess, SqlQueryStatement statement, QueryParameterCollection parameters);

    /// <summary>A text column.</summary>
    protected internal ColumnInfo TextColumn(int ordinal, string columnName, int size) {
      return Column(ordinal, columnName, System.Data.DbType.String, size, false);
    }

    /// <summary>A whole-number column.</summary>
    protected internal ColumnInfo IntColumn(int ordinal, string columnName) {
      return Column(ordinal, columnName, System.Data.DbType.Int32, 4, false);
    }

    /// <summary>A true/false column, hidden from SELECT * when asked.</summary>
    protected internal ColumnInfo BoolColumn(int ordinal, string columnName, bool hidden) {
      return Column(ordinal, columnName, System.Data.DbType.Boolean, 1, hidden);
    }

    /// <summary>A true/false column.</summary>
    protected internal ColumnInfo BoolColumn(int ordinal, string columnName) {
      return Column(ordinal, columnName, System.Data.DbType.Boolean, 1, false);
    }

    private ColumnInfo Column(int ordinal, string columnName, System.Data.DbType type, int size, bool hidden) {
      return new ColumnInfo(ordinal, null, null, name, columnName, (int)type, -1, size, 0, 0, false, false, hidden, true, true, false, false, null, null, null);
    }

    /// <summary>The customised columns an option names ("Name" or "Name:type" entries); none when unset.</summary>
    protected internal ColumnDefinition[] GetCustomColumns(DbOptions option) {
      return new ColumnDefinition[0];
    }

    /// <summary>The value a statement's WHERE sets a column to with "=" (a parameter's value for "@p"), or null.</summary>
    protected internal string GetFilterValue(SqlQueryStatement statement, string columnName, QueryParameterCollection parameters) {
      return GetFilter(statement, columnName, parameters).Value;
    }

    /// <summary>What a statement's WHERE asks of a column: an exact value (Value) or a LIKE pattern (Pattern).</summary>
    protected internal ColumnFilter GetFilter(SqlQueryStatement statement, string columnName, QueryParameterCollection parameters) {
      ColumnFilter filter = new ColumnFilter();
      Find(statement == null ? null : statement.GetCriteria(), columnName, parameters, filter);
      return filter;
    }

    private static void Find(SqlExpression criteria, string columnName, QueryParameterCollection parameters, ColumnFilter filter) {
      if (criteria is SqlCondition) {
        SqlCondition condition = (SqlCondition)criteria;
        if (condition.GetLogicOp() != SqlLogicalOperator.And)
          return;
        Find(condition.GetLeft(), columnName, parameters, filter);
        Find(condition.GetRight(), columnName, parameters, filter);
        return;
      }
      SqlCriteria test = criteria as SqlCriteria;
      if (test == null || (test.GetOperator() != ComparisonType.EQUAL && test.GetOperator() != ComparisonType.LIKE))
        return;
      SqlColumn column = test.GetLeft() as SqlColumn;
      if (column == null || !StringHelper2.EqualsIgnoreCase(column.GetColumnName(), columnName))
        return;
      string value = ValueOf(test.GetRight(), parameters);
      if (test.GetOperator() == ComparisonType.EQUAL)
        filter.Value = value;
      else
        filter.Pattern = value;
    }

    private static string ValueOf(SqlExpression expression, QueryParameterCollection parameters) {
      SqlValueExpression value = expression as SqlValueExpression;
      if (value != null && value.IsParameter() && parameters != null) {
        QueryParameter parameter = parameters.Get(value.GetParameterName());
        return parameter == null || parameter.GetValue() == null ? null : Convert.ToString(parameter.GetValue(), CultureInfo.InvariantCulture);
      }
      if (expression == null || !expression.IsEvaluatable())
        return null;
      SqlValue result = expression.Evaluate();
      return result == null || result.IsNull() ? null : result.GetValueAsString();
    }

    /// <summary>Fills the customised columns of a row from the record's extra information.</summary>
    protected internal void FillCustomColumns(global::ColumnFilter row, object record) {
      IExtraInfo extra = record as IExtraInfo;
      for (int i = 0; i < CustomColumns.Length; i++)
        row.Set(FixedColumnCount + i, extra == null ? null : extra.GetExtraInfo(CustomColumns[i].Name));
    }

    /// <summary>The ODBC type code of a DbType.</summary>
    protected internal int GetOdbcType(int dbType) {
      switch ((System.Data.DbType)dbType) {
        case System.Data.DbType.Boolean: return -7;
        case System.Data.DbType.Byte: return -6;
        case System.Data.DbType.Int16: return 5;
        case System.Data.DbType.Int32: return 4;
        case System.Data.DbType.Int64: return -5;
        case System.Data.DbType.Single: return 7;
        case System.Data.DbType.Double: return 8;
        case System.Data.DbType.Decimal: case System.Data.DbType.Currency: return 3;
        case System.Data.DbType.Date: return 91;
        case System.Data.DbType.Time: return 92;
        case System.Data.DbType.DateTime: case System.Data.DbType.DateTime2: return 93;
        case System.Data.DbType.Binary: return -2;
        case System.Data.DbType.Guid: return -11;
        default: return 12;
      }
    }

    /// <summary>What a WHERE asks of a name column: an exact value (O) or a LIKE pattern (l).</summary>
    internal sealed class ColumnFilter {
      public string Value;
      public string Pattern;
    }
  }
}
