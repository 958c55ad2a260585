using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The state kept while one entity is mapped to a view's columns; Clear ends it. The mapping
	/// here keeps none between views.
	/// </summary>
	internal static class EntityMappingState {
		internal static void Clear() { }
	}
}
