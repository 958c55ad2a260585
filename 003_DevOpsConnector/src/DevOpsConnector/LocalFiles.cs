using System;
using System.IO;
using System.Text;

namespace DevOpsConnector {
	/// <summary>
	/// Reads and writes the local files the part keeps (downloads, runtime settings). Mode 2
	/// replaces a file that is there; any other mode keeps it and fails.
	/// </summary>
	internal static class LocalFiles {
		public static void Write(object context, byte[] content, string path, int mode) {
			using (FileStream stream = new FileStream(path, mode == 2 ? FileMode.Create : FileMode.CreateNew, FileAccess.Write)) {
				stream.Write(content, 0, content.Length);
			}
		}

		public static string Read(object context, string path, int mode) {
			return File.ReadAllText(path, Encoding.UTF8);
		}
	}
}
