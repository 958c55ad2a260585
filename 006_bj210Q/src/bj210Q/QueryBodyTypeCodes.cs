using System;

namespace bj210Q {
    /// <summary>Type codes for query bodies: a JSON Array, a Number, a String.</summary>
    static class QueryBodyTypeCodes {
        public const int Array = JsonTypeCodes<kW>.a;
        public const int Number = JsonTypeCodes<kW>.Number;
        public const int String = JsonTypeCodes<kW>.String;
    }
}
