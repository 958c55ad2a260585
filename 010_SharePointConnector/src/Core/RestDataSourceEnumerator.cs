using System.Data;
using System.Data.Common;

namespace SharePointConnector
{
    /// <summary>
    /// The provider lists no data sources (RestProviderFactory.CanCreateDataSourceEnumerator is
    /// false): the table it gives is empty.
    /// </summary>
    internal class RestDataSourceEnumerator : DbDataSourceEnumerator
    {
        public override DataTable GetDataSources()
        {
            DataTable table = new DataTable("DataSources");
            table.Columns.Add("ServerName");
            table.Columns.Add("InstanceName");
            return table;
        }
    }
}
