using System;

namespace cos210O {
	/// <summary>A failure while a response was read or a batch ran, with its cause.</summary>
	internal class Bh : Exception {
		internal Bh(Exception cause) : base(cause == null ? null : cause.Message, cause) {
		}
	}
}
