using System;
using System.Linq;
using EvdeFen.Sql;
using Newtonsoft.Json.Linq;

namespace EvdeFen.JIRA {
    static class JsonPath {
        internal static JToken ToToken(string value, JsonValue type) {
            if (value == null) {
                return JValue.CreateNull();
            }
            switch (type) {
                case JsonValue.Number:
                    decimal number;
                    if (!decimal.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number)) {
                        throw new EvdeFenException("500", "'" + value + "' is not a number.");
                    }
                    return number == decimal.Truncate(number) ? new JValue((long)number) : new JValue(number);
                case JsonValue.Boolean:
                    return new JValue(StringHelper.ConvertToBoolean(value, false));
                case JsonValue.Object:
                case JsonValue.Array:
                    return JToken.Parse(value);
                case JsonValue.Null:
                    return JValue.CreateNull();
                default:
                    return new JValue(value);
            }
        }

        /// <summary>Sets the token at a path whose first step (the document) is dropped.</summary>
        internal static void Set(JObject root, string path, JToken value) {
            string[] steps = path.Trim('/').Split('/');
            JToken current = root;
            for (int i = 1; i < steps.Length; i++) {
                string step = steps[i];
                int index = -1;
                int bracket = step.IndexOf('[');
                if (bracket >= 0) {
                    index = int.Parse(step.Substring(bracket + 1, step.IndexOf(']') - bracket - 1));
                    step = step.Substring(0, bracket);
                }
                bool last = i == steps.Length - 1;
                var obj = (JObject)current;
                if (index < 0) {
                    if (last) {
                        obj[step] = value;
                        return;
                    }
                    if (!(obj[step] is JObject)) {
                        obj[step] = new JObject();
                    }
                    current = obj[step];
                } else {
                    if (!(obj[step] is JArray)) {
                        obj[step] = new JArray();
                    }
                    var array = (JArray)obj[step];
                    while (array.Count <= index) {
                        array.Add(last ? (JToken)JValue.CreateNull() : new JObject());
                    }
                    if (last) {
                        array[index] = value;
                        return;
                    }
                    current = array[index];
                }
            }
        }
    }
}
