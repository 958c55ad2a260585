using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;
using System;

namespace cos210O {
	/// <summary>
	/// The licence engine. It holds no licence, no trial and no OEM key: every key is refused,
	/// so L throws, D answers false and the lookups return no key.
	/// </summary>
	internal static class UBI {
		/// <summary>Whether the OEM key is valid: never.</summary>
		public static bool D(string oemKey) {
			return false;
		}

		/// <summary>Validates a runtime key for the product; every key is refused.</summary>
		public static void L(int product, Type type, string runtimeKey, ref int daysLeft) {
			daysLeft = -1;
			throw new Uz("License", "No valid license was found for this product.");
		}

		/// <summary>The runtime key of the installed licence: there is none.</summary>
		public static string X(int product, Type type, ref int daysLeft) {
			daysLeft = -1;
			throw new Uz("License", "No valid license was found for this product.");
		}

		/// <summary>The installed licence and its serial number: there is none.</summary>
		public static string X(int product, Type type, ref int error, ref string serial, bool install) {
			error = 0;
			serial = null;
			throw new Uz("License", "No valid license was found for this product.");
		}

		/// <summary>Days left on the runtime key; -1 because no key is valid.</summary>
		public static int p(int product, string runtimeKey) {
			return -1;
		}

		/// <summary>The licence text: none.</summary>
		public static string p() {
			return "";
		}

		/// <summary>The serial number of the installed licence: none.</summary>
		public static string H(bool[] a, bool[] b, int[] c) {
			return null;
		}

		/// <summary>The licence details: none.</summary>
		public static gBK H() {
			return null;
		}
	}
}
