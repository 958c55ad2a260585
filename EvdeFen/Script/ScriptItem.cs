using System;
using System.Collections.Generic;

namespace EvdeFen.Script
{
    /// <summary>
    /// A script item: an ordered set of attributes, looked up in any letter case, each holding one or
    /// more values. "name#N" names the N-th value (counting from 1) of a multi-valued attribute;
    /// setting "name#" adds a value to it.
    /// </summary>
    public class ScriptItem
    {
        private readonly List<Entry> entries = new List<Entry>();
        private readonly Dictionary<string, Entry> byName = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);

        private sealed class Entry
        {
            public string Name;
            public List<string> Values = new List<string>();
        }

        /// <summary>
        /// The first value of the attribute, or the N-th for "name#N"; null when it is not set (or
        /// no name is given).
        /// </summary>
        public string GetAttr(string name)
        {
            if (name == null)
            {
                return null;
            }
            int index;
            string baseName = SplitIndex(name, out index);
            return GetAttr(baseName, index < 0 ? 0 : index);
        }

        /// <summary>
        /// The value at index (counting from 0), or null when the attribute has fewer values.
        /// </summary>
        public string GetAttr(string name, int index)
        {
            Entry entry;
            if (name == null || !byName.TryGetValue(name, out entry) || index < 0 || index >= entry.Values.Count)
            {
                return null;
            }
            return entry.Values[index];
        }

        public int GetAttrCount(string name)
        {
            Entry entry;
            return name != null && byName.TryGetValue(name, out entry) ? entry.Values.Count : 0;
        }

        /// <summary>
        /// Replaces every value of the attribute with this one; "name#N" sets only the N-th value,
        /// filling the values before it with empty strings; "name#" (no number) adds the value after
        /// the ones name holds, as multi-valued attributes are filled.
        /// </summary>
        public void SetAttr(string name, string value)
        {
            if (name.Length > 1 && name[name.Length - 1] == '#')
            {
                AppendAttr(name.Substring(0, name.Length - 1), value);
                return;
            }
            int index;
            string baseName = SplitIndex(name, out index);
            Entry entry = GetOrAdd(baseName);
            if (index < 0)
            {
                entry.Values.Clear();
                entry.Values.Add(value);
                return;
            }
            while (entry.Values.Count <= index)
            {
                entry.Values.Add("");
            }
            entry.Values[index] = value;
        }

        /// <summary>
        /// Adds a value after the ones the attribute already holds.
        /// </summary>
        public void AppendAttr(string name, string value)
        {
            GetOrAdd(name).Values.Add(value);
        }

        /// <summary>
        /// The attribute names in the order they were first set; with a pattern ("rsdattr:*"), only
        /// the names that match it.
        /// </summary>
        public string[] ListAttrs()
        {
            return ListAttrs(null);
        }

        public string[] ListAttrs(string pattern)
        {
            List<string> names = new List<string>();
            foreach (Entry entry in entries)
            {
                if (Matches(entry.Name, pattern))
                {
                    names.Add(entry.Name);
                }
            }
            return names.ToArray();
        }

        /// <summary>
        /// Removes the attributes that match the pattern; null or "*" removes them all.
        /// </summary>
        public void ClearAttrs(string pattern)
        {
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                if (Matches(entries[i].Name, pattern))
                {
                    byName.Remove(entries[i].Name);
                    entries.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Copies every attribute of source, with all its values, over the ones of the same name.
        /// </summary>
        public void CopyFrom(ScriptItem source)
        {
            if (source == null || ReferenceEquals(source, this))
            {
                return;
            }
            foreach (Entry entry in source.entries)
            {
                Entry target = GetOrAdd(entry.Name);
                target.Values.Clear();
                target.Values.AddRange(entry.Values);
            }
        }

        private Entry GetOrAdd(string name)
        {
            Entry entry;
            if (!byName.TryGetValue(name, out entry))
            {
                entry = new Entry { Name = name };
                byName.Add(name, entry);
                entries.Add(entry);
            }
            return entry;
        }

        /// <summary>
        /// "name#3" gives "name" and index 2; a name without a numeric "#" suffix gives index -1.
        /// </summary>
        private static string SplitIndex(string name, out int index)
        {
            index = -1;
            int mark = name.LastIndexOf('#');
            int number;
            if (mark > 0 && mark < name.Length - 1 && int.TryParse(name.Substring(mark + 1), out number) && number > 0)
            {
                index = number - 1;
                return name.Substring(0, mark);
            }
            return name;
        }

        internal static bool Matches(string name, string pattern)
        {
            if (pattern == null || pattern == "*")
            {
                return true;
            }
            int star = pattern.IndexOf('*');
            if (star < 0)
            {
                return string.Equals(name, pattern, StringComparison.OrdinalIgnoreCase);
            }
            string head = pattern.Substring(0, star);
            string tail = pattern.Substring(star + 1);
            return name.Length >= head.Length + tail.Length
                && name.StartsWith(head, StringComparison.OrdinalIgnoreCase)
                && name.EndsWith(tail, StringComparison.OrdinalIgnoreCase);
        }
    }
}
