using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// It inherits gD from Zc and adds only a constructor.
	/// </summary>
	internal class ZJ : Zc {
		internal ZJ(params object[] args) { }
	}
}
