using System;

namespace dcp210L {
	/// <summary>
	/// The token store factory a caller sets for all connections.
	/// </summary>
	internal sealed class PP {
		private readonly object factory;

		public PP(object factory) {
			this.factory = factory;
		}
	}
}
