using System;
using System.IO;

namespace cos210O {
	/// <summary>
	/// A log file: J opens the log at a path, T writes one line at a verbosity level.
	/// </summary>
	internal class UI {
		private static readonly object writeLock = new object();
		private readonly string path;

		private UI(string path) {
			this.path = path;
		}

		/// <summary>The log at the path.</summary>
		public static UI J(string path) {
			return new UI(path);
		}

		/// <summary>Writes a line with the time and the level.</summary>
		public void T(int level, string message) {
			lock (writeLock) {
				File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + "\t" + level + "\t" + message + Environment.NewLine);
			}
		}
	}
}
