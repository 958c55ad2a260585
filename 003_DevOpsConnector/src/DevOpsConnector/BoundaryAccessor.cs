using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Both members throw NotImplementedException, whatever T is.
	/// </summary>
	internal class BoundaryAccessor<T> {
		internal dynamic GetBoundary(params object[] args) { throw new NotImplementedException("BoundaryAccessor.GetBoundary"); }
		internal T y() { throw new NotImplementedException("BoundaryAccessor.y"); }
	}
}
