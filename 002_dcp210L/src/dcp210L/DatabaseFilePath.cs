using System;

namespace dcp210L {
	/// <summary>
	/// The path of a database file.
	/// </summary>
	internal sealed class DatabaseFilePath {
		private readonly string path;

		public DatabaseFilePath(string path) {
			this.path = path;
		}

		public override string ToString() {
			return path;
		}
	}
}
