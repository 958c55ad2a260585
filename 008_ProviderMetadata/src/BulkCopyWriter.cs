/*
 * Copies a DataTable into a SQL Server table with SqlBulkCopy on the connection held by the data
 * access object. Configure has to run before SetTargetTable, because without it the table name
 * stays unset. SetTransaction and SetColumnMappings are optional, and WriteTable reads what they
 * stored.
 */
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;
using System.Data.SqlClient;

namespace ProviderMetadata {
    sealed internal class BulkCopyWriter : QueryHandler {
  private SqlServerDataAccess dataAccess;
  private System.Data.SqlClient.SqlTransaction transaction;
  private string tableName;
  private EvdeFen.Sql.ColumnInfo[] columns;
  private QueryContext context;
  public void Configure(SqlServerDataAccess c, QueryContext d) {
    this.dataAccess = c;
    this.context = d;
  }
  public void SetTargetTable(EvdeFen.Sql.SqlTable c) {
    bool d = this.dataAccess == null;
    if (!d) {
      this.tableName = this.dataAccess.BuildTableName(c);
    }
  }
  public void SetColumnMappings(EvdeFen.Sql.ColumnInfo[] c) {
    this.columns = c;
  }
  public string GetTargetTable() {
    string c = this.tableName;
    return c;
  }
  public void WriteTable(System.Data.DataTable c) {
    System.Data.SqlClient.SqlBulkCopy d = null;
    int f = 0;
    bool h = false;
    try {
      d = new System.Data.SqlClient.SqlBulkCopy(((System.Data.SqlClient.SqlConnection) this.dataAccess.GetDbConnection()), System.Data.SqlClient.SqlBulkCopyOptions.Default, this.transaction);
      d.DestinationTableName = this.tableName;
      d.BulkCopyTimeout = this.context.ccg;
      d.BatchSize = this.context.M;
      // With null or empty mappings no mapping is added, so SqlBulkCopy matches columns by
      // position; otherwise each listed column maps to the same name on both sides.
      h = this.columns == null || !(this.columns.Length > 0);
      if (!h) {
        for (f = 0; f < this.columns.Length; f++) {
          d.ColumnMappings.Add(this.columns[f].GetColumnName(), this.columns[f].GetColumnName());
        }
      }
      d.WriteToServer(c);
    } finally {
      // The bulk copy is closed even when WriteToServer throws.
      h = d == null;
      if (!h) {
        d.Close();
      }
    }
  }
  public void SetTransaction(System.Data.Common.DbTransaction c) {
    transaction = ((System.Data.SqlClient.SqlTransaction) c);
  }
  public void Reset() {
  }
}
}
