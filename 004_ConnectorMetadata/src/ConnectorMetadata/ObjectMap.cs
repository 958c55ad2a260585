using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A hashtable of objects keyed by string.
    /// </summary>
    internal class ObjectMap : Hashtable
    {
        public object Get(object key) { return this[key]; }

        public void Put(object key, object value) { this[key] = value; }

        public int Size() { return Count; }

        /// <summary>Walks the keys.</summary>
        public ItemEnumerator GetKeys() { return new ItemEnumerator(new ArrayList(Keys)); }
    }
}
