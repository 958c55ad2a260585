using System;

namespace bj210Q {
    /// <summary>Per-connection memory (the cookies, the time zone, paging state).</summary>
    class ConnectionMemory {
        internal readonly LookupMap<string, object> Values = new LookupMap<string, object>();
        /// <summary>Forgets a value.</summary>
        public void eS(string key) { Values.Put(key, null); }
    }
}
