using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ConnectionStringParser {
		internal dynamic k(string a0) { throw new NotImplementedException("ConnectionStringParser.k"); }
	}
}
