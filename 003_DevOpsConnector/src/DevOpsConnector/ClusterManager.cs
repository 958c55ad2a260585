using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Only property c holds a value. All five methods throw NotImplementedException regardless of
	/// arguments.
	/// </summary>
	internal class ClusterManager {
		internal dynamic F(params object[] args) { throw new NotImplementedException("ClusterManager.F"); }
		internal dynamic L(params object[] args) { throw new NotImplementedException("ClusterManager.L"); }
		internal dynamic b(params object[] args) { throw new NotImplementedException("ClusterManager.b"); }
		internal dynamic c { get; set; }
		internal dynamic G() { throw new NotImplementedException("ClusterManager.G"); }
		internal dynamic n() { throw new NotImplementedException("ClusterManager.n"); }
	}
}
