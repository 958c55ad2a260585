using System;

namespace dcp210L {
	/// <summary>
	/// Assertions: a false condition throws.
	/// </summary>
	internal static class Asserts {
		public static void IsTrue(bool condition) {
			IsTrue(condition, "Assertion failed");
		}

		public static void IsTrue(bool condition, string message) {
			if (!condition) {
				throw new InvalidOperationException(message);
			}
		}
	}
}
