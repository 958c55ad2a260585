using EvdeFen.Script;

namespace SharePointDataProvider
{
    /// <summary>
    /// A row an operation pushed, as its receivers read it.
    /// </summary>
    internal class ResultRow : ScriptItem
    {
        /// <summary>The attribute's value, or null.</summary>
        public string s(string name)
        {
            return GetAttr(name);
        }

        /// <summary>The number of values the attribute holds.</summary>
        public int R(string name)
        {
            return GetAttrCount(name);
        }

        /// <summary>The names of the attributes that match the pattern.</summary>
        public ValueList l(string pattern)
        {
            ValueList names = new ValueList();
            foreach (string name in ListAttrs(pattern))
            {
                names.Add(name);
            }
            return names;
        }

        /// <summary>The row's attributes, to copy into another item.</summary>
        public ScriptItem A()
        {
            return this;
        }

        /// <summary>The item the row was read from (ConnectionParameters.w), or null.</summary>
        internal ScriptItem Owner;

        /// <summary>Copies the source's attributes into the row and into the item it was read from.</summary>
        public void C(ScriptItem source)
        {
            CopyFrom(source);
            if (Owner != null)
            {
                Owner.CopyFrom(source);
            }
        }
    }
}
