using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace EvdeFen.JIRA {
    /// <summary>
    /// Turns a JSON reply into rows: each element at the repeat path ("/json", "/json/values"...; "*"
    /// steps into every field of an object) is a row, its nested fields flattened with '_' ("schema_type").
    /// </summary>
    class JiraResultSet {
        private string _repeatXPath = "/json";
        private readonly JiraRows _rows = new JiraRows();

        public JiraResultSet(ActionProperties props) {
        }

        public void Initialize(object columns, string repeatXPath, bool allColumns) {
            _repeatXPath = repeatXPath;
        }

        public void Load(string response) {
            foreach (var element in Select(string.IsNullOrWhiteSpace(response) ? new JObject() : JToken.Parse(response), _repeatXPath)) {
                var row = new JiraRow();
                Flatten(element, "", row);
                _rows.Add(row);
            }
        }

        public JiraRows GetRows() {
            return _rows;
        }

        internal static IEnumerable<JToken> Select(JToken root, string xpath) {
            IEnumerable<JToken> current = new[] { root };
            foreach (var step in xpath.Trim('/').Split('/').Skip(1)) {
                current = current.SelectMany(t => t is JArray ? (IEnumerable<JToken>)t.Children() : new[] { t })
                    .SelectMany(t => !(t is JObject o) ? new JToken[0]
                        : step == "*" ? o.Properties().Select(p => p.Value)
                        : new[] { o.Properties().FirstOrDefault(p => string.Equals(p.Name, step, StringComparison.OrdinalIgnoreCase))?.Value })
                    .Where(t => t != null);
            }
            return current.SelectMany(t => t is JArray ? (IEnumerable<JToken>)t.Children() : new[] { t });
        }

        internal static void Flatten(JToken token, string prefix, JiraRow row) {
            if (token is JObject obj) {
                foreach (var property in obj.Properties()) {
                    Flatten(property.Value, prefix.Length == 0 ? property.Name : prefix + "_" + property.Name, row);
                }
            } else if (token is JArray array) {
                if (array.All(t => t is JValue)) {
                    row.Put(prefix, string.Join(",", array.Select(t => ((JValue)t).Value?.ToString())));
                } else {
                    row.Put(prefix, array.ToString(Newtonsoft.Json.Formatting.None));
                }
            } else if (token is JValue value) {
                object raw = value.Value;
                row.Put(prefix, raw == null ? null : raw is bool b ? (b ? "true" : "false") : Convert.ToString(raw, System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }
}
