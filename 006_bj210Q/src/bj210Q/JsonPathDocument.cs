using System;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>A JSON document built from "/JSON/a/b[0]" paths; the type codes are JsonTypeCodes&lt;kW&gt;'s.</summary>
    class JsonPathDocument {
        private readonly Newtonsoft.Json.Linq.JObject root = new Newtonsoft.Json.Linq.JObject();
        public void v(string path, string value, int type) { JsonPath.Set(root, path, JsonTypeCodes<kW>.Token(value, type)); }
        public override string ToString() { return root.ToString(Newtonsoft.Json.Formatting.None); }
    }
}
