using System;

namespace bj210Q {
    /// <summary>A string map.</summary>
    class StringMap {
        private readonly LookupMap<string, object> map = new LookupMap<string, object>();
        public void Put(string key, object value) { map.Put(key, value); }
        public object Get(string key) { return map.Get(key); }
    }
}
