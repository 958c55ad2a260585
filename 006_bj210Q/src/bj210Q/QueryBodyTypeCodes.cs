using System;

namespace bj210Q {
    /// <summary>Type codes for query bodies: h a JSON array, C a number, e a string.</summary>
    static class QueryBodyTypeCodes {
        public const int h = JsonTypeCodes<kW>.a;
        public const int C = JsonTypeCodes<kW>.agw;
        public const int e = JsonTypeCodes<kW>.T;
    }
}
