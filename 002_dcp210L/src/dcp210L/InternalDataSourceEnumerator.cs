using System;
using System.Data;
using System.Data.Common;

namespace dcp210L {
	/// <summary>
	/// The internal factory's data source enumerator: Access files are not found on a network, so
	/// it lists none.
	/// </summary>
	internal sealed class InternalDataSourceEnumerator : DbDataSourceEnumerator {
		public override DataTable GetDataSources() {
			DataTable table = new DataTable("DataSources");
			table.Columns.Add("ServerName");
			table.Columns.Add("InstanceName");
			table.Columns.Add("IsClustered", typeof(bool));
			table.Columns.Add("Version");
			return table;
		}
	}
}
