using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The cancellation state of an ExecutionModel: h() cancels the running query, b() clears the
	/// flag before a new query runs.
	/// </summary>
	internal class ExecutionContext2 {
		private volatile bool cancelled;

		public void h() {
			cancelled = true;
		}

		public void b() {
			cancelled = false;
		}
	}
}
