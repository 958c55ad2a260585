using System.IO;

namespace SalesforceConnector
{
    /// <summary>
    /// A path on the local disk: whether it exists and is a file or folder, its name, full path
    /// and the names in it.
    /// </summary>
    internal class DirectoryReader
    {
        private readonly string path;

        public DirectoryReader(string path)
        {
            this.path = Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar));
        }

        /// <summary>The separator of path parts.</summary>
        public static string g() { return Path.DirectorySeparatorChar.ToString(); }

        /// <summary>True when the path exists.</summary>
        public bool o() { return File.Exists(path) || Directory.Exists(path); }

        /// <summary>True when the path is a file.</summary>
        public bool Z() { return File.Exists(path); }

        public bool IsFile() { return File.Exists(path); }

        public bool IsDirectory() { return Directory.Exists(path); }

        /// <summary>The full path.</summary>
        public string c() { return path; }

        public string GetFullPath() { return path; }

        public string GetName() { return Path.GetFileName(path); }

        /// <summary>The names of the entries of the folder.</summary>
        public string[] List()
        {
            string[] entries = Directory.GetFileSystemEntries(path);
            for (int i = 0; i < entries.Length; i++) entries[i] = Path.GetFileName(entries[i]);
            System.Array.Sort(entries);
            return entries;
        }
    }
}
