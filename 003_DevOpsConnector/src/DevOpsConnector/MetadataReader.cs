using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class MetadataReader {
		internal dynamic GetCommandContext(params object[] args) { throw new NotImplementedException("MetadataReader.GetCommandContext"); }
		internal MetadataReader(params object[] args) { }
	}
}
