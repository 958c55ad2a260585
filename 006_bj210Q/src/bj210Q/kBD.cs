using System;

namespace bj210Q {
    /// <summary>The machine's node id, as the licence code reports it.</summary>
    static class kBD {
        public static string M() { return Environment.MachineName; }
    }
}
