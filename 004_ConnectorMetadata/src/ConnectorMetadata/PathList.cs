using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A hashtable keyed by name; callers also hand it on as a plain Hashtable.
    /// </summary>
    internal class PathList : Hashtable
    {
        public void Put(object key, object value) { this[key] = value; }

        public object Get(object key) { return this[key]; }

        public new int Count() { return base.Count; }
    }
}
