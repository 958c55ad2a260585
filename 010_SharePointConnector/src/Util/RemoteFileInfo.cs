using System.Collections.Generic;

namespace SharePointConnector
{
    /// <summary>
    /// A file or folder in a store: its kind, path, name, whether it is a file, its modified and
    /// created times (-1 when unknown) and the store's own properties of it (an id...).
    /// </summary>
    internal class RemoteFileInfo
    {
        private readonly EntryKind kind;
        private string path;
        private readonly string name;
        private readonly bool isFile;
        private readonly long modified;
        private readonly long created;
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

        public RemoteFileInfo(EntryKind kind, string path)
            : this(kind, path, NameOf(path), true, -1L, -1L)
        {
        }

        public RemoteFileInfo(EntryKind kind, string path, string name, bool isFile)
            : this(kind, path, name, isFile, -1L, -1L)
        {
        }

        public RemoteFileInfo(EntryKind kind, string path, string name, bool isFile, long modified)
            : this(kind, path, name, isFile, modified, -1L)
        {
        }

        public RemoteFileInfo(EntryKind kind, string path, string name, bool isFile, long modified, long created)
        {
            this.kind = kind;
            this.path = path;
            this.name = name;
            this.isFile = isFile;
            this.modified = modified;
            this.created = created;
        }

        private static string NameOf(string path)
        {
            string p = (path ?? "").TrimEnd('/', '\\');
            int i = p.LastIndexOfAny(new[] { '/', '\\' });
            return i < 0 ? p : p.Substring(i + 1);
        }

        public EntryKind GetKind() { return kind; }

        /// <summary>The path.</summary>
        public string g() { return path; }

        /// <summary>Moves the entry to another path.</summary>
        public void D(string newPath) { path = newPath; }

        /// <summary>The name.</summary>
        public string I() { return name; }

        /// <summary>True for a file.</summary>
        public bool X() { return isFile; }

        /// <summary>True for a folder.</summary>
        public bool e() { return !isFile; }

        /// <summary>The created time, -1 when unknown.</summary>
        public long a() { return created; }

        /// <summary>The modified time, -1 when unknown.</summary>
        public long b() { return modified; }

        /// <summary>A property the store gave the entry, or null.</summary>
        public string t(string key)
        {
            string value;
            return properties.TryGetValue(key, out value) ? value : null;
        }

        public void y(string key, string value)
        {
            properties[key] = value;
        }
    }
}
