using System;
using System.IO;
using Stubs.Access;

namespace dcp210L {
	/// <summary>
	/// Opens a database file (in this build the plain file store of stubs/Access stands in for
	/// the Access file format). A database that cannot be read throws DatabaseFormatException, unless it is opened in
	/// recovery, when it opens read-only.
	/// </summary>
	internal static class DatabaseFileOpener {
		/// <summary>The database at the file's path, or null when there is none.</summary>
		public static AccessFile Open(AccessDatabase owner, DatabaseFilePath file, bool recovery) {
			string path = file.ToString();
			AccessFileStore store = AccessFileStore.Open(path);
			if (store == null) {
				if (File.Exists(path)) {
					if (!recovery) {
						throw new DatabaseFormatException("Unsupported database file format: " + path);
					}
				}
				return null;
			}
			return new AccessFile(store, recovery);
		}
	}
}
