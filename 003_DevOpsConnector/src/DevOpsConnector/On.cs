using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class On : OP {
		internal dynamic Hi(params object[] args) { throw new NotImplementedException("On.Hi"); }
		internal dynamic Hj(params object[] args) { throw new NotImplementedException("On.Hj"); }
		internal dynamic VH(params object[] args) { throw new NotImplementedException("On.VH"); }
		internal dynamic VV(params object[] args) { throw new NotImplementedException("On.VV"); }
		internal dynamic Vp(params object[] args) { throw new NotImplementedException("On.Vp"); }
		internal dynamic Vt(params object[] args) { throw new NotImplementedException("On.Vt"); }
		internal dynamic Vx(params object[] args) { throw new NotImplementedException("On.Vx"); }
		internal dynamic Vz(params object[] args) { throw new NotImplementedException("On.Vz"); }
		internal dynamic W(params object[] args) { throw new NotImplementedException("On.W"); }
		internal dynamic m(params object[] args) { throw new NotImplementedException("On.m"); }
		internal dynamic o(params object[] args) { throw new NotImplementedException("On.o"); }
		internal dynamic sD(params object[] args) { throw new NotImplementedException("On.sD"); }
		internal dynamic xV(params object[] args) { throw new NotImplementedException("On.xV"); }
		internal dynamic xm(params object[] args) { throw new NotImplementedException("On.xm"); }
		internal dynamic xp(params object[] args) { throw new NotImplementedException("On.xp"); }
		internal dynamic xt(params object[] args) { throw new NotImplementedException("On.xt"); }
		internal dynamic xx(params object[] args) { throw new NotImplementedException("On.xx"); }
		internal dynamic z(params object[] args) { throw new NotImplementedException("On.z"); }
	}
}
