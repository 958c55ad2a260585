using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class TransformRow {
		/// <summary>
		/// Values is dynamic, so indexing or member access on it binds at run time.
		/// </summary>
		internal dynamic Values { get; set; }
		internal TransformRow(params object[] args) { }
	}
}
