using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Hashtable helpers: J sets (null removes), E gets, t counts, R walks the keys.
    /// </summary>
    internal static class FjA
    {
        public static void J(Hashtable table, object key, object value)
        {
            if (value == null) table.Remove(key); else table[key] = value;
        }

        public static object E(Hashtable table, object key) { return table[key]; }

        public static int t(Hashtable table) { return table.Count; }

        public static IEnumerator R(Hashtable table) { return new ArrayList(table.Keys).GetEnumerator(); }
    }
}
