using System;
using System.Collections;

namespace SharePointConnector
{
    /// <summary>
    /// A map of names to objects (response headers, column positions, handles), keys in any letter
    /// case. It is the key index of vector RSBItems.
    /// </summary>
    public class HeaderMap : Hashtable
    {
        public HeaderMap() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>Puts the value under the key.</summary>
        public void D(object key, object value)
        {
            this[key] = value;
        }

        public void Put(object key, object value)
        {
            this[key] = value;
        }

        /// <summary>The number of keys.</summary>
        public int D()
        {
            return Count;
        }

        public int Size()
        {
            return Count;
        }

        /// <summary>The value under the key, or null.</summary>
        public object w(object key)
        {
            return key == null ? null : this[key];
        }

        public object Get(object key)
        {
            return w(key);
        }

        public KeyEnumerator s()
        {
            return new KeyEnumerator(base.Keys);
        }

        public new KeyEnumerator Keys()
        {
            return new KeyEnumerator(base.Keys);
        }
    }
}
