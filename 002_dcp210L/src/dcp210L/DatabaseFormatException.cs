using System;

namespace dcp210L {
	/// <summary>
	/// The database file cannot be read in its format.
	/// </summary>
	internal class DatabaseFormatException : Exception {
		public DatabaseFormatException(string message) : base(message) {
		}
	}
}
