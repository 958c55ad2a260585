using System;
using cos210O;

namespace EvdeFen.Core.SystemProcedures.Net.OAuth {
	/// <summary>Errors of the OAuth calls.</summary>
	internal static class jPI {
		public static Exception a(string code, string message) {
			return new Uz(code, message);
		}
	}
}
