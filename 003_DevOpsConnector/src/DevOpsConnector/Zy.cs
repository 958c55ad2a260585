using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class Zy {
		/// <summary>
		/// SetConnection takes params object[], so any arguments compile and are checked only at
		/// run time.
		/// </summary>
		internal dynamic SetConnection(params object[] args) { throw new NotImplementedException("Zy.SetConnection"); }
	}
}
