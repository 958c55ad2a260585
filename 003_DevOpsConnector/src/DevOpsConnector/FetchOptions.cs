using System;

namespace DevOpsConnector {
	/// <summary>
	/// The execution mode and row limit a query runs with: the mode is the command behaviour flags
	/// (0 the default, 2 schema only); a row limit below -1 asks for the pages to be cached.
	/// </summary>
	internal static class FetchOptions {
		public static bool IsDefaultMode(int mode) {
			return mode == 0;
		}

		/// <summary>Whether only the schema is asked for.</summary>
		public static bool b(int mode) {
			return (mode & 2) != 0;
		}

		public static bool UsesCache(int maxRows) {
			return maxRows < -1;
		}
	}
}
