using System;
using System.Collections.Specialized;

namespace SalesforceConnector
{
    /// <summary>
    /// An ordered map, keys in any letter case: reply paths to column names, settings to values,
    /// extra-info names to values.
    /// </summary>
    internal class ColumnMap : OrderedDictionary
    {
        public ColumnMap() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>Sets the value of the key.</summary>
        public void L(object key, object value) { this[key] = value; }

        public object V(object key) { return this[key]; }

        public bool ContainsKey(object key) { return Contains(key); }

        public KeyEnumerator A() { return new KeyEnumerator(Keys); }
    }
}
