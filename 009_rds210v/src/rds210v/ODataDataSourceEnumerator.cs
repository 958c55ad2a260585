using System.Data;

namespace rds210v {
  /// <summary>
  /// Data-source enumerator of ODataProviderFactory (which reports CanCreateDataSourceEnumerator
  /// false): it finds no sources.
  /// </summary>
  internal sealed class ODataDataSourceEnumerator : System.Data.Common.DbDataSourceEnumerator {
    public override DataTable GetDataSources() {
      DataTable t = new DataTable("DataSources");
      t.Columns.Add("ServerName", typeof(string));
      t.Columns.Add("InstanceName", typeof(string));
      t.Columns.Add("IsClustered", typeof(bool));
      t.Columns.Add("Version", typeof(string));
      return t;
    }
  }
}
