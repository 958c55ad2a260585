using System;

namespace dcp210L {
	/// <summary>
	/// Saved query types.
	/// </summary>
	internal static class SavedQueryTypes {
		/// <summary>A select query.</summary>
		public const string Select = "SELECT";
	}
}
