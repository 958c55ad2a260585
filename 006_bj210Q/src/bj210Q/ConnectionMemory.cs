using System;

namespace bj210Q {
    /// <summary>Per-connection memory (the cookies, the time zone, paging state).</summary>
    class ConnectionMemory {
        internal readonly FDT<string, object> Values = new FDT<string, object>();
        /// <summary>Forgets a value.</summary>
        public void eS(string key) { Values.Ad(key, null); }
    }
}
