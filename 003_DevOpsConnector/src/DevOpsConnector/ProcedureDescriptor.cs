using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ProcedureDescriptor {
		internal dynamic F(params object[] args) { throw new NotImplementedException("ProcedureDescriptor.F"); }
		internal dynamic L(params object[] args) { throw new NotImplementedException("ProcedureDescriptor.L"); }
		internal dynamic T(params object[] args) { throw new NotImplementedException("ProcedureDescriptor.T"); }
		internal dynamic u(params object[] args) { throw new NotImplementedException("ProcedureDescriptor.u"); }
		internal dynamic y(params object[] args) { throw new NotImplementedException("ProcedureDescriptor.y"); }
		internal ProcedureDescriptor(params object[] args) { }
	}
}
