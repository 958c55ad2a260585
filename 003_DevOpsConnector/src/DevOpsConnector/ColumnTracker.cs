using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Vl takes three strings and an object. It and the other members throw
	/// NotImplementedException.
	/// </summary>
	internal class ColumnTracker {
		internal dynamic Modify(params object[] args) { throw new NotImplementedException("ColumnTracker.Modify"); }
		internal dynamic y(params object[] args) { throw new NotImplementedException("ColumnTracker.y"); }
		internal dynamic Vl(string a0, string a1, string a2, object a3) { throw new NotImplementedException("ColumnTracker.Vl"); }
	}
}
