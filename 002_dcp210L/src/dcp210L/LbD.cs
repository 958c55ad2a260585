using System;
using System.ComponentModel;

namespace dcp210L {
	/// <summary>
	/// The licence engine. No licence, trial or OEM key is installed or accepted here: every check
	/// refuses, and no runtime key is ever derived.
	/// </summary>
	internal static class LbD {
		private const string NoLicense = "No valid license is installed for this product.";

		/// <summary>Checks the installed licence; there is none, so this throws.</summary>
		public static void h(int product, object context, ref int code, ref string serial, bool install) {
			throw new LicenseException(typeof(LbD), null, NoLicense);
		}

		/// <summary>Derives the runtime key of the installed licence; there is none, so this throws.</summary>
		public static string w(int product, Type type, ref int status) {
			throw new LicenseException(type, null, NoLicense);
		}

		/// <summary>Whether an OEM key is valid: no key is.</summary>
		public static bool R(string oemKey) {
			return false;
		}

		/// <summary>Validates a runtime key: no key is valid, so this throws.</summary>
		public static void s(int product, Type type, string runtimeKey, ref int daysLeft) {
			throw new LicenseException(type, null, NoLicense);
		}

		/// <summary>The status of a runtime key: never 0 (valid).</summary>
		public static int s(int product, string runtimeKey) {
			return -1;
		}
	}
}
