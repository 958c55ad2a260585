using System;
using Newtonsoft.Json.Linq;

namespace EvdeFen.JIRA {
    /// <summary>Builds a JSON document from "/json/a/b[0]/c" paths.</summary>
    class JsonBuilder {
        private readonly JObject _root = new JObject();

        public void Put(string path, string value, JsonValue type) {
            JsonPath.Set(_root, path, JsonPath.ToToken(value, type));
        }

        public override string ToString() {
            return _root.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
