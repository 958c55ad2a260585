using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ConditionSource {
		/// <summary>
		/// S throws NotImplementedException, regardless of its arguments.
		/// </summary>
		internal dynamic S(params object[] args) { throw new NotImplementedException("ConditionSource.S"); }
	}
}
