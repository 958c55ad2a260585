using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// All four helpers throw NotImplementedException regardless of arguments, and none has a typed
	/// signature.
	/// </summary>
	internal static class BufferAccess {
		internal static dynamic I(params object[] args) { throw new NotImplementedException("BufferAccess.I"); }
		internal static dynamic M(params object[] args) { throw new NotImplementedException("BufferAccess.M"); }
		internal static dynamic Z(params object[] args) { throw new NotImplementedException("BufferAccess.Z"); }
		internal static dynamic b(params object[] args) { throw new NotImplementedException("BufferAccess.b"); }
	}
}
