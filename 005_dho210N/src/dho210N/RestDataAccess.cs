using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>Written from its callers in this part. The end of the chain: a SELECT's rows are read by the data connection's SELECT operation.</summary>
  internal class RestDataAccess : ProxyIDataAccess {
    public RestDataAccess(IDataConnection c, IDataAccess n) : base(c, n) {}

    public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
      SqlParser parser = statement.GetQuery().GetQuery();
      return Result(((System.Data.CData.HubSpot.HubSpotDataConnection)_connection).Selected(parser, parser.GetSelect().GetTableName()));
    }

    /// <summary>Rows as a result set (every column text).</summary>
    internal static IResultSet Result(System.Data.DataTable rows) {
      List<ColumnInfo> columns = new List<ColumnInfo>();
      foreach (System.Data.DataColumn column in rows.Columns)
        columns.Add(new ColumnInfo(column.ColumnName, (int)System.Data.DbType.String, 0));
      EvdeFen.Cache.EmptyResultSet result = new EvdeFen.Cache.EmptyResultSet(columns.ToArray());
      foreach (System.Data.DataRow row in rows.Rows)
        result.AddRow(row.ItemArray);
      return result;
    }

    /// <summary>A result set's rows, in a table named as given.</summary>
    internal static System.Data.DataTable Table(IResultSet result, string name = null) {
      System.Data.DataTable rows = new System.Data.DataTable(name);
      ColumnInfo[] columns = result.GetMetadata();
      foreach (ColumnInfo column in columns)
        rows.Columns.Add(column.GetColumnName(), typeof(string));
      while (result.Next()) {
        object[] values = new object[columns.Length];
        for (int i = 0; i < columns.Length; i++)
          values[i] = result.GetValue(i) ?? DBNull.Value;
        rows.Rows.Add(values);
      }
      result.Close();
      return rows;
    }
  }
}
