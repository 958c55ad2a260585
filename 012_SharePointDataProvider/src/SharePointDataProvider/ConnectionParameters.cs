using System.Collections;
using EvdeFen.Script;

namespace SharePointDataProvider
{
    /// <summary>
    /// The part's script item: the input and output rows of operations and the request settings
    /// the handlers fill (url, repeatElementXPath, ...). A row can also be filled by column
    /// position (Jf, Jn, JG): each name of the key index takes the value at its position.
    /// </summary>
    internal class ConnectionParameters : ScriptItem
    {
        private bool vector;

        /// <summary>Sets the attribute; "name#" adds a value after the ones name holds.</summary>
        public void SetValue(string name, string value)
        {
            SetAttr(name, value);
        }

        /// <summary>Sets the value at index (from 0) of the attribute.</summary>
        public void WW(string name, string value, int index)
        {
            SetAttr(name + "#" + (index + 1), value);
        }

        /// <summary>The attribute's value, or null.</summary>
        public string GetValue(string name)
        {
            return GetAttr(name);
        }

        /// <summary>The names of the attributes that match the pattern.</summary>
        public string[] mD(string pattern)
        {
            return ListAttrs(pattern);
        }

        /// <summary>Removes the attributes that match the pattern.</summary>
        public void mo(string pattern)
        {
            ClearAttrs(pattern);
        }

        /// <summary>Copies every attribute of source.</summary>
        public void mZ(ScriptItem source)
        {
            CopyFrom(source);
        }

        public void C(ScriptItem source)
        {
            CopyFrom(source);
        }

        /// <summary>The attributes, as a list that Clear() empties.</summary>
        public IList mP()
        {
            return new AttributeList(this);
        }

        /// <summary>Whether the row is filled by column position.</summary>
        public void Jf(bool value)
        {
            vector = value;
        }

        private ListTemplateMap keyIndex = new ListTemplateMap();

        /// <summary>The key index: column name to position.</summary>
        public void Jn(ListTemplateMap index)
        {
            keyIndex = index ?? new ListTemplateMap();
        }

        /// <summary>Sets each column of the key index to the value at its position.</summary>
        public void JG(ValueList values)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, object> entry in keyIndex)
            {
                int position = entry.Value is int ? (int)entry.Value : -1;
                if (position >= 0 && position < values.Count)
                {
                    object value = values[position];
                    SetAttr(entry.Key, value == null ? null : value.ToString());
                }
            }
        }

        /// <summary>The row as a ResultRow; what C() copies into that row comes into this item too.</summary>
        public ResultRow w()
        {
            ResultRow row = new ResultRow();
            row.CopyFrom(this);
            row.Owner = this;
            return row;
        }

        private sealed class AttributeList : ArrayList
        {
            private readonly ConnectionParameters owner;

            public AttributeList(ConnectionParameters owner) : base(owner.ListAttrs())
            {
                this.owner = owner;
            }

            public override void Clear()
            {
                base.Clear();
                owner.ClearAttrs(null);
            }
        }
    }
}
