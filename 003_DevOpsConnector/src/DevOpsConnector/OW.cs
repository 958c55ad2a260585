using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class OW {
		internal dynamic He(params object[] args) { throw new NotImplementedException("OW.He"); }
		internal dynamic sU(params object[] args) { throw new NotImplementedException("OW.sU"); }
	}
}
