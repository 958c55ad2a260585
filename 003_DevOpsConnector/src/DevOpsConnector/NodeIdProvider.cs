using System;
using System.Text;

namespace DevOpsConnector {
	/// <summary>
	/// The licence engine under LicenseValidator. It refuses every key: no licence, trial or OEM
	/// key passes any of its checks, and it derives or decodes nothing.
	/// </summary>
	internal class NodeIdProvider {
		/// <summary>
		/// The id of this machine as the licence messages print it; none is computed.
		/// </summary>
		internal static string w() {
			return "";
		}

		/// <summary>
		/// The text as NUL-terminated bytes.
		/// </summary>
		internal static byte[] R(string text) {
			return Encoding.ASCII.GetBytes(text ?? "");
		}

		/// <summary>
		/// The bytes from offset, count of them, as text.
		/// </summary>
		internal static string R(byte[] bytes, int offset, int count) {
			return Encoding.ASCII.GetString(bytes, offset, Math.Min(count, bytes.Length - offset));
		}

		/// <summary>
		/// The key-blob transforms: nothing is transformed.
		/// </summary>
		internal static void F(byte[] buffer, int from, int to) {
		}

		internal static void F(byte[] buffer, int offset) {
		}

		/// <summary>
		/// The encoding of licence text under a key: nothing is encoded.
		/// </summary>
		internal static void a(byte[] output, byte[] input, byte[] key) {
		}

		/// <summary>
		/// Checks of a key against the product: every key fails (non-zero).
		/// </summary>
		internal static int E(byte[] keyBytes, byte[] outputKey, int productId) {
			return 1;
		}

		internal static int E(byte[] keyBytes, char kind) {
			return 1;
		}

		/// <summary>
		/// Checks of an installed licence against this node: every licence fails (non-zero).
		/// </summary>
		internal static int T(byte[] licenseBytes, byte[] nodeId, byte[] nodeKey, byte[] masterKey) {
			return 1;
		}

		internal static int I(byte[] licenseBytes, char kind) {
			return 1;
		}

		/// <summary>
		/// The status of a licence: never valid (7, unusable).
		/// </summary>
		internal static int X(byte[] licenseBytes) {
			return 7;
		}

		/// <summary>
		/// Days left on a licence: none.
		/// </summary>
		internal static int Z(byte[] licenseBytes) {
			return 0;
		}

		/// <summary>
		/// The flags of a licence's kind byte: no kind is valid, none is a trial.
		/// </summary>
		internal static bool q(byte kind) {
			return false;
		}

		internal static bool a(byte kind) {
			return false;
		}

		internal static bool h(byte kind) {
			return false;
		}

		internal static bool n(byte kind) {
			return false;
		}

		internal static bool M(byte kind) {
			return false;
		}
	}
}
