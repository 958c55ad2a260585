using System;

namespace dcp210L {
	/// <summary>
	/// The Access provider's data connection, made by AccessConnection for the provider named in
	/// LbE.etm.
	/// </summary>
	internal class AccessDataConnection : Xv {
		public AccessDataConnection(string provider) : base(provider) {
		}
	}
}
