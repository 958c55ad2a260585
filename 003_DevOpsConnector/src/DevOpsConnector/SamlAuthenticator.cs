using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class SamlAuthenticator {
		internal static dynamic b(params object[] args) { throw new NotImplementedException("SamlAuthenticator.b"); }
		internal static dynamic P(DataRow2 a0, DataRow2 a1, EvdeFen.Sql.IDataConnection a2) { throw new NotImplementedException("SamlAuthenticator.P"); }
	}
}
