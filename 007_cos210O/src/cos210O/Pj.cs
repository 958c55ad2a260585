using System;

namespace cos210O {
	/// <summary>The entity or resource asked for does not exist.</summary>
	internal class Pj : Exception {
		internal Pj(string message) : base(message) {
		}
	}
}
