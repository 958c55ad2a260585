using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Both F and Sanitize throw NotImplementedException on every call.
	/// </summary>
	internal static class AliasHelper {
		internal static dynamic F(params object[] args) { throw new NotImplementedException("AliasHelper.F"); }
		internal static dynamic Sanitize(params object[] args) { throw new NotImplementedException("AliasHelper.Sanitize"); }
	}
}
