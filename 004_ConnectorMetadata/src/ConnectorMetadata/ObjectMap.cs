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
        public object On(object key) { return this[key]; }

        public void c(object key, object value) { this[key] = value; }

        public object m(object key) { return this[key]; }

        public int E() { return Count; }

        /// <summary>Walks the keys.</summary>
        public ItemEnumerator m() { return new ItemEnumerator(new ArrayList(Keys)); }
    }
}
