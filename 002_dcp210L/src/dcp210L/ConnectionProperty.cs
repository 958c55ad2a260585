using System;

namespace dcp210L {
	/// <summary>
	/// A connection property of the catalogue.
	/// </summary>
	internal sealed class ConnectionProperty {
		public string Name;
	}
}
