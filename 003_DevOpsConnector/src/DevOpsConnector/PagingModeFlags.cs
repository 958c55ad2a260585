using System;

namespace DevOpsConnector {
	/// <summary>
	/// How a paged read runs: from the start, synced from a marker, over deleted rows, or both.
	/// </summary>
	[Flags]
	internal enum PagingModeFlags {
		Default = 0,
		Initial = 1,
		Synced = 2,
		DeletedRows = 4,
		Combined = 8
	}
}
