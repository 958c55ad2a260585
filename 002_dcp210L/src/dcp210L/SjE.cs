using System;

namespace dcp210L {
	/// <summary>
	/// A column of an index.
	/// </summary>
	internal sealed class SjE {
		private readonly string name;

		internal SjE(string name) {
			this.name = name;
		}

		/// <summary>The column name.</summary>
		public string eq() {
			return name;
		}
	}
}
