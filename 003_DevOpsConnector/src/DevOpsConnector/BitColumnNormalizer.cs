using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class BitColumnNormalizer {
		internal dynamic Modify(params object[] args) { throw new NotImplementedException("BitColumnNormalizer.Modify"); }
		internal dynamic SetColumns(params object[] args) { throw new NotImplementedException("BitColumnNormalizer.SetColumns"); }
		/// <summary>
		/// The constructor keeps no arguments. Modify and SetColumns always throw
		/// NotImplementedException.
		/// </summary>
		internal BitColumnNormalizer(params object[] args) { }
	}
}
