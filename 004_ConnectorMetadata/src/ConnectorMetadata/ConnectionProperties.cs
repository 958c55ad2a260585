using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using EvdeFen.Script;

namespace ConnectorMetadata
{
    /// <summary>
    /// A record of the request runtime: the runtime's item (ordered named values, a name holding
    /// several values read by position, names matching without case) under the names this part
    /// calls it by. SetValue sets a name to one value, and a name ending in "#" adds one more value under
    /// the name without the "#" (so "cell#" three times gives cell[0..2]).
    /// </summary>
    internal class ConnectionProperties : ScriptItem
    {
        private bool useIndexes;
        private Hashtable columnIndexes;

        /// <summary>Sets the value; a name ending in "#" appends instead.</summary>
        public void SetValue(string name, string value)
        {
            if (name.EndsWith("#"))
            {
                AppendAttr(name.Substring(0, name.Length - 1), value);
                return;
            }
            SetAttr(name, value);
        }

        /// <summary>The first value of the name, or null.</summary>
        public string GetValue(string name)
        {
            return GetAttr(name, 0);
        }

        /// <summary>Sets the value at a position (from 0), filling the positions before it.</summary>
        public void SetValueAt(string name, string value, int index)
        {
            SetAttr(name + "#" + (index + 1), value);
        }

        /// <summary>The number of values held under the name.</summary>
        public int GetValueCount(string name)
        {
            return GetAttrCount(name);
        }

        /// <summary>The value at a position (from 0), or null.</summary>
        public string GetValueAt(string name, int index)
        {
            return GetAttr(name, index);
        }

        public string[] GetNames()
        {
            return ListAttrs();
        }

        /// <summary>The names, all of them for "*" or those matching a pattern such as "map:*".</summary>
        public string[] GetNames(string pattern)
        {
            return ListAttrs(pattern);
        }

        public bool ContainsKey(string name)
        {
            return GetAttrCount(name) > 0;
        }

        public void Remove(string name)
        {
            ClearAttrs(name);
        }

        public void Clear()
        {
            ClearAttrs(null);
        }

        public void CopyTo(ConnectionProperties target)
        {
            target.CopyFrom(this);
        }

        public void SetUseIndexes(bool value)
        {
            useIndexes = value;
        }

        /// <summary>Names the slots of the rows that AddRow takes.</summary>
        public void SetColumnIndexes(Hashtable indexes)
        {
            columnIndexes = indexes;
        }

        /// <summary>Sets each named slot of the row as this record's value.</summary>
        public void AddRow(ObjectList row)
        {
            if (!useIndexes || columnIndexes == null) return;
            foreach (DictionaryEntry entry in columnIndexes)
            {
                int index = (int)entry.Value;
                object value = index < row.Count() ? row.Get(index) : null;
                if (value != null) SetValue((string)entry.Key, value.ToString());
            }
        }

        public override string ToString()
        {
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            foreach (string name in ListAttrs())
            {
                List<string> values = new List<string>();
                for (int i = 0; i < GetAttrCount(name); i++) values.Add(GetAttr(name, i));
                text.Append(name).Append('=').Append(string.Join("|", values)).Append("; ");
            }
            return text.ToString();
        }
    }
}
