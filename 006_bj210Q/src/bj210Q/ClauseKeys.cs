using System;

namespace bj210Q {
    /// <summary>Lower-cases a clause key so that requirement keys compare alike.</summary>
    static class ClauseKeys {
        public static string Normalize(string s) { return s == null ? null : s.ToLowerInvariant(); }
    }
}
