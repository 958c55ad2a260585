using System;

namespace dcp210L {
	/// <summary>
	/// Assertions: a false condition throws.
	/// </summary>
	internal static class Asserts {
		public static void A(bool condition) {
			X(condition, "Assertion failed");
		}

		public static void X(bool condition, string message) {
			if (!condition) {
				throw new InvalidOperationException(message);
			}
		}
	}
}
