using System;

namespace dcp210L {
	/// <summary>
	/// The database file cannot be read in its format.
	/// </summary>
	internal class SjY : Exception {
		public SjY(string message) : base(message) {
		}
	}
}
