using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class MetadataQueryException : Exception {
		internal MetadataQueryException(params object[] args) { }
	}
}
