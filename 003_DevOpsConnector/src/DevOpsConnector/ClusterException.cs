using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ClusterException : Exception {
		/// <summary>
		/// Arguments are discarded, so Message is the default exception text and no inner exception
		/// is set.
		/// </summary>
		internal ClusterException(params object[] args) { }
	}
}
