using System;

namespace bj210Q {
    /// <summary>Parses a JSON value (throws Eq when it is not JSON).</summary>
    class JsonParser {
        public JsonParser(OperationContext context) { }
        public void q(string text) {
            try { Newtonsoft.Json.Linq.JToken.Parse(text); } catch (Newtonsoft.Json.JsonException ex) { throw new Eq("500", ex.Message); }
        }
    }
}
