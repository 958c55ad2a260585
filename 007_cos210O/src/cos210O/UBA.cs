using System;

namespace cos210O {
	/// <summary>
	/// The licence object MicrosoftProjectConnectionExtraValues hands out: ByteLicense under the
	/// name the connection uses.
	/// </summary>
	internal class UBA : ByteLicense {
		internal UBA(byte[] key) : base(key) {
		}
	}
}
