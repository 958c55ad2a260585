using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class nV : nn {
		internal nV(params object[] args) : base(args) { }
		internal dynamic G() { throw new NotImplementedException("nV.G"); }
		internal dynamic L(rF a0) { throw new NotImplementedException("nV.L"); }
	}
}
