using System;
using System.Collections.Generic;
using System.Linq;

namespace bj210Q {
    /// <summary>
    /// A settings row or result row: ordered names and values, looked up without case. A name may
    /// stand more than once (CountOf counts, GetValueAt reads the n-th).
    /// </summary>
    class ValueRow {
        private List<string> names = new List<string>();
        private List<string> values = new List<string>();
        private bool replaceValues = true;
        private readonly List<string> outputColumns = new List<string>();
        public string GetValue(string name) { int i = IndexOf(name); return i < 0 ? null : values[i]; }
        public void SetValue(string name, string value) {
            int i = IndexOf(name);
            if (i >= 0 && replaceValues) { values[i] = value; } else { names.Add(name); values.Add(value); }
        }
        public List<string> GetNames() { return names; }
        public List<string> GetValues() { return values; }
        public void CZ(List<string> value) { names = new List<string>(value); }
        public void Bo(List<string> value) { values = new List<string>(value); }
        public string[] CC() { return names.ToArray(); }
        /// <summary>With true, SetValue replaces the value of a name already there.</summary>
        public void Cd(bool replace) { replaceValues = replace; }
        public void Cp(string column) { outputColumns.Add(column); }
        public int CountOf(string name) { return names.Count(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)); }
        public string GetValueAt(string name, int occurrence) {
            int seen = 0;
            for (int i = 0; i < names.Count; i++) {
                if (string.Equals(names[i], name, StringComparison.OrdinalIgnoreCase) && seen++ == occurrence) { return values[i]; }
            }
            return null;
        }
        internal ValueRow Copy() { var copy = new ValueRow(); copy.names = new List<string>(names); copy.values = new List<string>(values); return copy; }
        private int IndexOf(string name) { return names.FindIndex(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)); }
    }
}
