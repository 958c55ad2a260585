using System;
using System.Collections.Generic;

namespace bj210Q {
    /// <summary>A column that ListColumns reports: u name, A type name, p filterable, cgs read-only, Q pseudo column, t extra info.</summary>
    class ListedColumn {
        public string u; public string A = "string"; public bool p; public bool cgs; public bool Q;
        private readonly StringMap extra = new StringMap();
        internal readonly List<string> ExtraNames = new List<string>();
        public ListedColumn(string name) { u = name; }
        public void t(string key, string value) { extra.Put(key, value); ExtraNames.Add(key); }
        public StringMap MF() { return extra; }
        public string j() { return u; }
        public void a(string name) { u = name; }
    }
}
