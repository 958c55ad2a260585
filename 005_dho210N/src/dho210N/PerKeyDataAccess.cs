using EvdeFen.Sql;
using System.Collections.Generic;
using System.Data;
using System;

namespace dho210N {
  /// <summary>
  /// A data access for tables read per key of another table (hc names, per table, the key column,
  /// the table it comes from and that table's column). V looks at a query: for each key its WHERE
  /// does not give by an equality, the other table's values of the column are read; ExecuteQuery
  /// then runs the query once per value, with the key equal to it, and gives all the rows.
  /// </summary>
  internal class PerKeyDataAccess : ProxyIDataAccess {
    /// <summary>A key: A the column of the table, B the table it is read from, C that table's column.</summary>
    public class iJ { public string A;
    public string B;
    public string C;
    public iJ(string a,string b,string c){A=a;B=b;C=c;} }

    /// <summary>The key V found missing and its values, for the next ExecuteQuery.</summary>
    private iJ missing;
    private List<string> values;

    public PerKeyDataAccess(IDataConnection c, IDataAccess n) : base(c, n) {}
    public virtual JavaStyleList<PerKeyDataAccess.iJ> hc(string table){return new JavaStyleList<PerKeyDataAccess.iJ>();}

    public void V(SQLQuery query) {
      missing = null;
      values = null;
      SqlQueryStatement select = query.GetQuery().GetSelect();
      if (select == null)
        return;
      foreach (iJ key in hc(select.GetTableName())) {
        if (Given(select.GetCriteria(), key.A))
          continue;
        missing = key;
        values = new List<string>();
        foreach (HubSpotScriptItem row in StatementRunner.N("SELECT [" + key.C + "] FROM [" + key.B + "]", (CC)_connection)) {
          string value = row.GetValue(key.C);
          if (!ax.LZ(value) && !values.Contains(value))
            values.Add(value);
        }
        return;
      }
    }

    /// <summary>Whether the WHERE gives the column by an equality (under AND only: under OR it is not given).</summary>
    private static bool Given(SqlConditionNode node, string column) {
      SqlCondition condition = node as SqlCondition;
      if (condition != null)
        return condition.GetLogicOp() == SqlLogicalOperator.And && (Given(condition.GetLeft(), column) || Given(condition.GetRight(), column));
      SqlCriteria criteria = node as SqlCriteria;
      return criteria != null && criteria.GetOperator() == ComparisonType.EQUAL && criteria.GetLeft() is SqlColumn
        && JavaStrings.EqualsIgnoreCase(((SqlColumn)criteria.GetLeft()).GetColumnName(), column);
    }

    public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int flags) {
      if (missing == null)
        return base.ExecuteQuery(statement, parameters, flags);
      // The table's columns, when the other table gives no value to read by.
      DataTable rows = new DataTable();
      foreach (ColumnInfo column in gg.S(_connection, statement.GetQuery().GetQuery().GetSelect().GetTableName()))
        rows.Columns.Add(column.GetColumnName(), typeof(string));
      foreach (string value in values) {
        SqlParser one = (SqlParser)statement.GetQuery().GetQuery().Clone();
        SqlQueryStatement select = one.GetSelect();
        SqlConditionNode key = new SqlCriteria(new SqlGeneralColumn(missing.A), ComparisonType.EQUAL, new SqlValueExpression(SqlValueType.STRING, value));
        select.SetCriteria(select.GetCriteria() == null ? key : new SqlCondition(select.GetCriteria(), SqlLogicalOperator.And, key));
        DataTable read = RestDataAccess.Table(base.ExecuteQuery(new EvdeFen.Cache.DataStatement2(statement.GetConnection(), new SQLQuery(one)), parameters, flags));
        rows.Merge(read, false, MissingSchemaAction.Add);
      }
      return RestDataAccess.Result(rows);
    }
  }
}
