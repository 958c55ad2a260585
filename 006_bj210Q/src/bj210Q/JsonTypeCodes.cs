using System;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>JSON value type codes: String, Number, a and agu JSON text, and the Boolean and null codes.</summary>
    static class JsonTypeCodes<X> {
        public const int String = 0;
        public const int Number = 1;
        public const int a = 2;
        public const int agu = 3;
        public const int Boolean = 4;
        internal static Newtonsoft.Json.Linq.JToken Token(string value, int type) {
            switch (type) {
                case Number: return JsonPath.ToToken(value, JsonValue.Number);
                case a:
                case agu: return value == null ? Newtonsoft.Json.Linq.JValue.CreateNull() : Newtonsoft.Json.Linq.JToken.Parse(value);
                case Boolean: return JsonPath.ToToken(value, JsonValue.Boolean);
                default: return JsonPath.ToToken(value, JsonValue.String);
            }
        }
    }
}
