using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ycc {
		internal dynamic pN(params object[] args) { throw new NotImplementedException("ycc.pN"); }
	}
}
