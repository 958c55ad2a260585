using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class CellKeyFactory {
		/// <summary>
		/// P throws NotImplementedException, whatever its five arguments are.
		/// </summary>
		internal static dynamic P(bool a0, string a1, object a2, int[] a3, int[] a4) { throw new NotImplementedException("CellKeyFactory.P"); }
	}
}
