using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The paging settings of an execution layer: the page (cache) size it reads ahead (M sets it,
	/// F reads it) and whether slices are read asynchronously (P).
	/// </summary>
	internal class ContextInfo {
		private int pageSize = -1;
		private bool asyncSlicing;

		internal int F() { return pageSize; }
		internal void M(int size) { pageSize = size; }
		internal bool P() { return asyncSlicing; }
		/// <summary>Fresh default settings for a new layer.</summary>
		internal static ContextInfo U { get { return new ContextInfo(); } }
	}
}
