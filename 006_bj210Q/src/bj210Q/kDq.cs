using System;
using System.Collections.Generic;

namespace bj210Q {
    static class kDq {
        public static object f(OperationContext context, string key) { return X(context).Values.Get(key); }
        public static void P(OperationContext context, string key, object value) { X(context).Values.Put(key, value); }
        public static object P(ConnectionMemory cache, string key) { return cache.Values.Get(key); }
        public static void n(ConnectionMemory cache, string key, object value) { cache.Values.Put(key, value); }
        /// <summary>The connection's memory, kept in the context under "cache".</summary>
        public static ConnectionMemory X(OperationContext context) {
            var cache = context.GetObject("cache") as ConnectionMemory;
            // Created on first use and stored, so later calls with the same context share one
            // memory.
            if (cache == null) { cache = new ConnectionMemory(); context.SetObject("cache", cache); }
            return cache;
        }
        public static void j(List<string> items, bool descending) {
            // Case-insensitive ascending; descending reverses the sorted list.
            items.Sort(StringComparer.OrdinalIgnoreCase);
            if (descending) { items.Reverse(); }
        }
    }
}
