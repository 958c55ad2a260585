using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace dho210N {
  /// <summary>
  /// Builds a JSON request body from values set at paths ("/json/engagement/type",
  /// "/json/associations/contactIds[0]", "/json/inputs[2]/properties/name"). The kind says how the
  /// value is written: JsonValueKinds&lt;FO&gt;.T text, m a number, F a boolean, l raw JSON, d an empty object.
  /// </summary>
  internal class JsonBodyBuilder {
    private JObject root = new JObject();

    public void q(string path, string value, int kind) {
      string[] steps = path.Split('/');
      JToken node = root;
      // Segment 0 is the empty text before the leading '/', and a "json" segment after it is
      // skipped. So "/json/engagement/type" walks "engagement" then "type", the same as
      // "/engagement/type".
      int start = steps.Length > 1 && steps[1] == "json" ? 2 : 1;
      for (int i = start; i < steps.Length; i++) {
        string step = steps[i];
        if (step.Length == 0)
          continue;
        int index = -1;
        int open = step.IndexOf('[');
        if (open >= 0) {
          // The index is the text between '[' and the first ']'. A step with no ']' or with a
          // non-number index throws.
          index = int.Parse(step.Substring(open + 1, step.IndexOf(']') - open - 1), CultureInfo.InvariantCulture);
          step = step.Substring(0, open);
        }
        bool last = i == steps.Length - 1;
        // Every step before the last must land on an object. The cast throws when an array slot
        // already holds a value.
        JObject parent = (JObject)node;
        if (index < 0) {
          if (last) {
            parent[step] = Value(value, kind);
            return;
          }
          // A non-object at a middle step is replaced by an empty object, and what was there is
          // dropped.
          if (!(parent[step] is JObject))
            parent[step] = new JObject();
          node = parent[step];
        } else {
          JArray array = parent[step] as JArray;
          if (array == null)
            parent[step] = array = new JArray();
          // Gaps are padded up to the index. They are nulls when the slot is the last step and
          // empty objects when more steps follow. "inputs[2]/properties/name" on an empty array
          // adds three objects.
          while (array.Count <= index)
            array.Add(last ? (JToken)JValue.CreateNull() : new JObject());
          if (last) {
            array[index] = Value(value, kind);
            return;
          }
          node = array[index];
        }
      }
    }

    private static JToken Value(string value, int kind) {
      // An empty object ignores the value, even a null one.
      if (kind == JsonValueKinds<FO>.d)
        return new JObject();
      // For every other kind, a null value is written as JSON null.
      if (value == null)
        return JValue.CreateNull();
      if (kind == JsonValueKinds<FO>.m) {
        long whole;
        double number;
        // Whole numbers stay integral and others become doubles: "12" gives 12 and "1.5" gives
        // 1.5. Text that parses as neither is written as a string.
        if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))
          return new JValue(whole);
        if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
          return new JValue(number);
        return new JValue(value);
      }
      if (kind == JsonValueKinds<FO>.F)
        return new JValue(value == "true");
      if (kind == JsonValueKinds<FO>.l)
        return JToken.Parse(value);
      return new JValue(value);
    }

    /// <summary>Starts an empty body.</summary>
    public void w() {
      root = new JObject();
    }

    public override string ToString() {
      return root.ToString(Formatting.None);
    }
  }
}
