using System;
using cos210O;

namespace EvdeFen.Driver.Integration.Authentication {
	/// <summary>The error a batch operation reports for a failure: the failure itself.</summary>
	internal static class jKc {
		public static Exception U(Exception failure) {
			return failure;
		}
	}
}
