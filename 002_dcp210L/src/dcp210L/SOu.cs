using System;
using System.Text;

namespace dcp210L {
	/// <summary>
	/// Licence text helpers: the text of a saved key's bytes, and the node id that licence
	/// messages show (none is computed here).
	/// </summary>
	internal static class SOu {
		/// <summary>The text of key bytes written by AccessConnectionExtraValues (a trailing NUL ends it).</summary>
		public static string d(byte[] data, int offset, int length) {
			return Encoding.Default.GetString(data, offset, length).TrimEnd('\0');
		}

		/// <summary>The node id of this machine; none is computed.</summary>
		public static string o() {
			return "";
		}
	}
}
