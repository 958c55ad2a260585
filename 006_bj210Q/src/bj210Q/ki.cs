using System;

namespace bj210Q {
    /// <summary>Type codes for query bodies: h a JSON array, C a number, e a string.</summary>
    static class ki {
        public const int h = kU<kW>.a;
        public const int C = kU<kW>.agw;
        public const int e = kU<kW>.T;
    }
}
