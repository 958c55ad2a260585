using System;

namespace EvdeFen.Http {
	/// <summary>
	/// The value kinds of a JSON request body (RU&lt;RB&gt;): text, number, boolean.
	/// </summary>
	internal sealed class RB {
		private RB() {
		}
	}
}
