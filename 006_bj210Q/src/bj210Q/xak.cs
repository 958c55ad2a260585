using System;

namespace bj210Q {
    /// <summary>Lower-cases a clause key so that requirement keys compare alike.</summary>
    static class xak {
        public static string K(string s) { return s == null ? null : s.ToLowerInvariant(); }
    }
}
