using System;
using System.Globalization;
using System.IO;

namespace dcp210L {
	/// <summary>
	/// A log file: y(path) gives the logger of a file, n(level, text) appends a line to it.
	/// </summary>
	internal sealed class bn {
		private static readonly object sync = new object();
		private readonly string path;

		private bn(string path) {
			this.path = path;
		}

		public static bn y(string path) {
			return new bn(path);
		}

		public void n(int level, string text) {
			lock (sync) {
				File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " [" + level + "] " + text + Environment.NewLine);
			}
		}
	}
}
