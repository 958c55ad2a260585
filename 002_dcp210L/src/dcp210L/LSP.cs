using System;

namespace dcp210L {
	/// <summary>
	/// The cipher provider PasswordCipher keeps for all its ciphers.
	/// </summary>
	internal sealed class LSP {
	}
}
