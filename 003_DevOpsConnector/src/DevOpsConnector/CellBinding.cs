using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Ws and gj throw NotImplementedException for any argument.
	/// </summary>
	internal class CellBinding {
		internal dynamic Ws(params object[] args) { throw new NotImplementedException("CellBinding.Ws"); }
		internal dynamic gj(int a0) { throw new NotImplementedException("CellBinding.gj"); }
	}
}
