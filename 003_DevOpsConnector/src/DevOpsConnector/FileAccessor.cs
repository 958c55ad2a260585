using System;
using System.IO;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A file or folder named by a setting: I says whether the file exists, d gives its full path
	/// (environment variables expanded).
	/// </summary>
	internal class FileAccessor {
		private readonly string path;

		public FileAccessor(string path) {
			this.path = path;
		}

		public bool I() {
			return !StringUtil.QL(path) && File.Exists(StringUtil.Ka(path));
		}

		public string d() {
			return StringUtil.QL(path) ? path : Path.GetFullPath(StringUtil.Ka(path));
		}
	}
}
