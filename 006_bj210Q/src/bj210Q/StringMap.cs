using System;

namespace bj210Q {
    /// <summary>A string map: P puts, O gets.</summary>
    class StringMap {
        private readonly LookupMap<string, object> map = new LookupMap<string, object>();
        public void P(string key, object value) { map.Put(key, value); }
        public object O(string key) { return map.Get(key); }
    }
}
