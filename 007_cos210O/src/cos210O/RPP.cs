using System;

namespace cos210O {
	/// <summary>An error of a low-level component.</summary>
	internal class RPP : Exception {
		internal RPP(string message) : base(message) {
		}
	}
}
