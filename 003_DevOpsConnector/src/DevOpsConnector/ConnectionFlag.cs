using System;

namespace DevOpsConnector {
	/// <summary>
	/// Declared order gives Metadata 0, Paged 1, Query 2 and Reconnect 3.
	/// </summary>
	internal enum ConnectionFlag {
		Metadata,
		Paged,
		Query,
		Reconnect
	}
}
