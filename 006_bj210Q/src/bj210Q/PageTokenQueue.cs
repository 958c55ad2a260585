using System;
using System.Collections.Generic;

namespace bj210Q {
    /// <summary>The queue of page tokens still to read.</summary>
    class PageTokenQueue {
        internal readonly List<string> Tokens = new List<string>();
        public void VL(string token) { Tokens.Add(token); }
    }
}
