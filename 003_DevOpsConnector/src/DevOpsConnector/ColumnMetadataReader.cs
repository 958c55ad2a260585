using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ColumnMetadataReader {
		/// <summary>
		/// Constructor arguments are dropped. T and GetColumns throw NotImplementedException for
		/// any input.
		/// </summary>
		internal ColumnMetadataReader(params object[] args) { }
		internal dynamic T(string a0, bool a1) { throw new NotImplementedException("ColumnMetadataReader.T"); }
		internal dynamic GetColumns(string a0, string a1, string a2) { throw new NotImplementedException("ColumnMetadataReader.GetColumns"); }
	}
}
