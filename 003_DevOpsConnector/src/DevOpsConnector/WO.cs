using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class WO {
		internal dynamic VC(params object[] args) { throw new NotImplementedException("WO.VC"); }
	}
}
