using System;

namespace dcp210L {
	/// <summary>
	/// An error with a code (such as "rsb:StrFormat") beside its message.
	/// </summary>
	internal class LS : Exception {
		private readonly string code;

		public LS(string code, string message) : base(message) {
			this.code = code;
		}
	}
}
