using System.Collections;
using EvdeFen.Script;

namespace RSSBus
{
    /// <summary>
    /// The part's script item. Beside the shared item's attributes it can carry a key index (column
    /// name to position) for row items that are read by position (vector items).
    /// </summary>
    public class RSBItem : ScriptItem
    {
        private Hashtable keyIndex = new SharePointConnector.HeaderMap();
        private bool vector;

        public Hashtable GetKeyIndex()
        {
            return keyIndex;
        }

        /// <summary>
        /// Sets the key index; values set just before under another index (SetValues, then
        /// SetKeyIndex) are laid out again by this one.
        /// </summary>
        public void SetKeyIndex(Hashtable index)
        {
            Hashtable previous = keyIndex;
            keyIndex = index ?? new SharePointConnector.HeaderMap();
            IList values = lastValues;
            lastValues = null;
            if (values != null && !ReferenceEquals(previous, keyIndex))
            {
                SetValues(values);
                lastValues = null;
            }
        }

        private IList lastValues;

        public void UseVectorItem(bool use)
        {
            vector = use;
        }

        public bool IsVectorItem()
        {
            return vector;
        }

        /// <summary>
        /// Sets the attribute; "name#" (a "#" with no number) adds the value after the ones the
        /// attribute holds, as the scripts' multi-valued inputs are filled.
        /// </summary>
        public new void SetAttr(string name, string value)
        {
            if (name != null && name.Length > 1 && name[name.Length - 1] == '#')
            {
                AppendAttr(name.Substring(0, name.Length - 1), value);
                return;
            }
            base.SetAttr(name, value);
        }

        /// <summary>
        /// Sets the value at index (from 0) of the attribute, filling the values before it with
        /// empty strings.
        /// </summary>
        public void SetAttr(string name, string value, int index)
        {
            base.SetAttr(name + "#" + (index + 1), value);
        }

        /// <summary>The attribute at that position of the key index, or null.</summary>
        private string NameAt(int position)
        {
            foreach (DictionaryEntry entry in keyIndex)
            {
                if (entry.Value is int && (int)entry.Value == position)
                {
                    return (string)entry.Key;
                }
            }
            return null;
        }

        /// <summary>The number of values of the attribute at that position of the key index.</summary>
        public int GetAttrCount(int position)
        {
            string name = NameAt(position);
            return name == null ? 0 : GetAttrCount(name);
        }

        /// <summary>Sets the value of the attribute at that position of the key index.</summary>
        public void SetAttr(int position, string value)
        {
            string name = NameAt(position);
            if (name != null)
            {
                SetAttr(name, value);
            }
        }

        /// <summary>
        /// The position of the attribute in the key index, or -1.
        /// </summary>
        public int GetAttrIndex(string name)
        {
            object position = name == null ? null : keyIndex[name];
            return position is int ? (int)position : -1;
        }

        /// <summary>
        /// Sets the row's values by position: each attribute of the key index takes the value at
        /// its position.
        /// </summary>
        public void SetValues(IList values)
        {
            lastValues = values;
            // In position order, so the item's attributes follow the row's columns.
            System.Collections.Generic.List<DictionaryEntry> entries = new System.Collections.Generic.List<DictionaryEntry>();
            foreach (DictionaryEntry entry in keyIndex)
            {
                entries.Add(entry);
            }
            entries.Sort((x, y) => (x.Value is int ? (int)x.Value : -1).CompareTo(y.Value is int ? (int)y.Value : -1));
            foreach (DictionaryEntry entry in entries)
            {
                int position = entry.Value is int ? (int)entry.Value : -1;
                if (position >= 0 && position < values.Count)
                {
                    IList many = values[position] as IList;
                    if (many == null)
                    {
                        SetAttr((string)entry.Key, values[position] == null ? null : values[position].ToString());
                        continue;
                    }
                    SetAttr((string)entry.Key, many.Count == 0 || many[0] == null ? null : many[0].ToString());
                    for (int i = 1; i < many.Count; i++)
                    {
                        SetAttr((string)entry.Key + "#", many[i] == null ? null : many[i].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// The row's values by position of the key index.
        /// </summary>
        public SharePointConnector.ItemList GetValues()
        {
            SharePointConnector.ItemList values = new SharePointConnector.ItemList();
            foreach (DictionaryEntry entry in keyIndex)
            {
                if (entry.Value is int)
                {
                    values.O(GetAttr((string)entry.Key), (int)entry.Value);
                }
            }
            return values;
        }

        /// <summary>
        /// The value at index of the attribute at position column of the key index.
        /// </summary>
        public string GetAttr(int column, int index)
        {
            foreach (DictionaryEntry entry in keyIndex)
            {
                if (entry.Value is int && (int)entry.Value == column)
                {
                    return GetAttr((string)entry.Key, index);
                }
            }
            return null;
        }
        public void CopyAttributesTo(RSSBus.RSBItem arg0, bool arg1)
        {
            throw new System.NotImplementedException("RSBItem.CopyAttributesTo");
        }

        public SharePointConnector.HeaderMap SelectElementItems(string arg0)
        {
            throw new System.NotImplementedException("RSBItem.SelectElementItems");
        }
    }
}
