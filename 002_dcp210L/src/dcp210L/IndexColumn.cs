using System;

namespace dcp210L {
	/// <summary>
	/// A column of an index.
	/// </summary>
	internal sealed class IndexColumn {
		private readonly string name;

		internal IndexColumn(string name) {
			this.name = name;
		}

		/// <summary>The column name.</summary>
		public string GetName() {
			return name;
		}
	}
}
