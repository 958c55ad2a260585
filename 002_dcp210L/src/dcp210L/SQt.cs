using System;

namespace dcp210L {
	/// <summary>
	/// The path of a database file.
	/// </summary>
	internal sealed class SQt {
		private readonly string path;

		public SQt(string path) {
			this.path = path;
		}

		public override string ToString() {
			return path;
		}
	}
}
