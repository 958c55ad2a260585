using System;

namespace dcp210L {
	/// <summary>
	/// An entry of a memo column's version history: the text and when it was written.
	/// </summary>
	internal class VersionHistoryEntry {
	}
}
