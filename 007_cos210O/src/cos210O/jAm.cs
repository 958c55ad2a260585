using System;

namespace cos210O {
	/// <summary>
	/// Licence key helpers. No key is decoded here: lP gives no text for key bytes, and G, the
	/// node id the licence pages name, is empty.
	/// </summary>
	internal static class jAm {
		/// <summary>The node id of this machine for the licence pages: none.</summary>
		public static string G() {
			return "";
		}

		/// <summary>The text of licence key bytes: none, keys are not decoded.</summary>
		public static string lP(byte[] key, int offset, int length) {
			return null;
		}
	}
}
