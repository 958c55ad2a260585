using System;

namespace bj210Q {
    /// <summary>
    /// The licence engine. It refuses every key: there is no licence, no trial and no OEM key that
    /// passes; v and j report that nothing is licensed.
    /// </summary>
    static class ExT {
        public static string v() { return null; }
        public static string j(bool[] a, bool[] b, int[] c) { throw new FMB.Refused(); }
        public static FMB j() { return FMB.None; }
    }
}
