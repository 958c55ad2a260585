using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class DataMetadata : EvdeFen.Sql.IDataMetadata {
		public ColumnInfo[] GetColumnMetadata(string catalog, string schema, string table) { throw new NotImplementedException("DataMetadata.GetColumnMetadata"); }
		public TableInfo[] GetTableMetadata(string catalog, string schema, string table) { throw new NotImplementedException("DataMetadata.GetTableMetadata"); }
		public TableInfo[] GetViewMetadata(string catalog, string schema, string table) { throw new NotImplementedException("DataMetadata.GetViewMetadata"); }
		/// <summary>
		/// The arguments are accepted and not kept.
		/// </summary>
		internal DataMetadata(params object[] args) { }
	}
}
