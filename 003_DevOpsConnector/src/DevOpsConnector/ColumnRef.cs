using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// T is fixed to IBoundary, so the inherited y returns IBoundary. Its own members throw.
	/// </summary>
	internal class ColumnRef : BoundaryAccessor<IBoundary> {
		internal dynamic M(params object[] args) { throw new NotImplementedException("ColumnRef.M"); }
		internal string E() { throw new NotImplementedException("ColumnRef.E"); }
		internal dynamic a(params object[] args) { throw new NotImplementedException("ColumnRef.a"); }
	}
}
