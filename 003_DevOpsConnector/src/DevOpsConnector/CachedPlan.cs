using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Implementers supply only HH, which takes nothing and returns nothing.
	/// </summary>
	internal interface CachedPlan {
		void HH();
	}
}
