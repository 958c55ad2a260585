using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class StatementSource : ExecutionContext {
		internal static dynamic Log(params object[] args) { throw new NotImplementedException("StatementSource.Log"); }
		internal static dynamic R(params object[] args) { throw new NotImplementedException("StatementSource.R"); }
		internal StatementSource(params object[] args) : base(null, null, null, null) { }
	}
}
