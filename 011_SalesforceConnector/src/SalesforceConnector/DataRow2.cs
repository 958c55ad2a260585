using System.Collections.Generic;

namespace SalesforceConnector
{
    /// <summary>
    /// A row of named values handed between operations: the script runtime's item. "name#" as a
    /// name adds a value after the ones the attribute holds.
    /// </summary>
    internal class DataRow2 : EvdeFen.Script.ScriptItem, IResponseRecord, IResponseWrapper
    {
        private object tag;

        public string GetValue(string name) { return GetAttr(name); }

        /// <summary>The value of the attribute at the position (in the order the attributes were set).</summary>
        public string GetValue(int index)
        {
            string[] names = ListAttrs();
            return index < 0 || index >= names.Length ? null : GetAttr(names[index]);
        }

        public string o(string name) { return GetAttr(name); }

        public string GetText(string name) { return GetAttr(name); }

        public DataRow2 SetValue(string name, string value)
        {
            if (name.EndsWith("#") && name.Length > 1)
            {
                AppendAttr(name.Substring(0, name.Length - 1), value);
            }
            else
            {
                SetAttr(name, value);
            }
            return this;
        }

        /// <summary>Adds a value after the ones the attribute holds.</summary>
        public void Ih(string name, string value) { AppendAttr(name, value); }

        /// <summary>Sets the value at the position (counting from 0) of a multi-valued attribute.</summary>
        public void KN(string name, string value, int index) { SetAttr(name + "#" + (index + 1), value); }

        public string GetValueAt(string name, int index) { return GetAttr(name, index); }

        /// <summary>The number of values the attribute holds.</summary>
        public int GetValueCount(string name) { return GetAttrCount(name); }

        /// <summary>The position of the attribute, or -1.</summary>
        public int dI(string name)
        {
            string[] names = ListAttrs();
            for (int i = 0; i < names.Length; i++)
            {
                if (string.Equals(names[i], name, System.StringComparison.OrdinalIgnoreCase)) return i;
            }
            return -1;
        }

        public string[] ListNames() { return ListAttrs(); }

        public string[] U() { return ListAttrs(); }

        public string[] da(string pattern) { return ListAttrs(pattern); }

        /// <summary>Removes the attributes that match the pattern; null removes them all.</summary>
        public void dr(string pattern) { ClearAttrs(pattern); }

        /// <summary>Empties the row.</summary>
        public void dm(bool keepObject)
        {
            ClearAttrs(null);
            if (!keepObject) tag = null;
        }

        /// <summary>The object that travels with the row (a column map...).</summary>
        public object lF() { return tag; }

        public void lF(object value) { tag = value; }

        public IResponseRecord GetRecord() { return L(); }

        public IResponseRecord L()
        {
            DataRow2 copy = new DataRow2();
            copy.CopyFrom(this);
            copy.tag = tag;
            return copy;
        }
    }
}
