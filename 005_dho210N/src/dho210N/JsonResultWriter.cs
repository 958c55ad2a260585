using System;
using System.Collections.Generic;
using System.Linq;
using EvdeFen.Sql;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace dho210N {
  /// <summary>
  /// Turns a JSON reply into rows. Each element at a repeat path ("/json/results") is a row: its
  /// values under their paths ("engagement.id"), then the schema's paths below the repeat path
  /// give values under their names, the aggregate schema's paths the JSON text of what they hold. The schema's other paths ("/json/offset",
  /// "/json/hasMore") are read once per reply as schema values. With sub-repeat paths, the elements below a repeat
  /// element are the rows (SetSubRepeatPath). Rows go to the command's context.
  /// In sink mode (setusesink, a writer that listens to the elements: PropertyJsonWriter) the reply is read in
  /// document order instead, each value an element end (EndElement), so values outside the rows (a contact's vid, a
  /// deal's dealId) reach the rows that follow them.
  /// </summary>
  internal class JsonResultWriter {
    public const int UserDefinedMode = 1;

    /// <summary>The values of the schema's paths outside the rows, by name.</summary>
    internal sealed class SchemaValues : HashMap<string, ArrayList<string>> {
      public bool Contains(string name) { return ContainsKey(name); }
    }

    private readonly CommandProperties properties;
    private XPathSchema schema = new XPathSchema();
    private XPathSchema aggregateSchema = new XPathSchema();
    private ArrayList<string> repeatElements = new ArrayList<string>();
    private ArrayList<string> subRepeatPaths = new ArrayList<string>();
    private SchemaValues schemaValues = new SchemaValues();
    private List<HubSpotScriptItem> pending = new List<HubSpotScriptItem>();
    private bool closed;
    private string contentType;

    public JsonResultWriter(CommandProperties properties) {
      this.properties = properties;
    }

    public void SetSchema(XPathSchema schema, ArrayList<string> repeatElements, bool unused) {
      this.schema = schema;
      this.repeatElements = repeatElements;
    }

    public void SetAggregateSchema(XPathSchema schema) { aggregateSchema = schema; }
    public void SetContentType(string value) { contentType = value; }
    public void SetPushSingleAttrValue(bool value) { }
    public void SetHasSchema(bool value) { }
    public void SetResetColumns(bool value) { }
    public void SetSupportChildPaging(bool value) { }
    public void SetAggregateFormat(string value) { }
    public void SetReplicationMode(int mode) { }
    /// <summary>
    /// The paths of rows below the repeat path ("/json/productSyncSettings/properties" below "/json"): each element
    /// there is a row, with the values of the element it is in; an element of the repeat path gives no row of its
    /// own when sub-repeat paths lie below the repeat path.
    /// </summary>
    public void SetSubRepeatPath(ArrayList<string> paths) { subRepeatPaths = paths; }
    public void SetIsSubRepeatUseOther(bool value) { }
    /// <summary>
    /// Where the repeat path ends in "*" (each member of an object: an analytics report by period), the name each row
    /// gets its member's name under ("breakdowndate", "breakdown").
    /// </summary>
    public void SetPushRepeatElement(bool value, string name) { pushRepeatElement = value ? name : null; }
    private string pushRepeatElement;

    /// <summary>The rows read and not yet handed on.</summary>
    public int GetPendingRowCount() { return pending.Count; }

    public SchemaValues GetSchemaValues() { return schemaValues; }

    /// <summary>Drops what was read: nothing more goes out.</summary>
    public void Close() {
      closed = true;
      pending.Clear();
    }

    /// <summary>
    /// Takes the reply so far; once it is whole JSON, reads its rows and schema values and hands
    /// the rows on. Content that is not JSON yet (a part of the reply) waits for the rest.
    /// </summary>
    public void SetJsonContent(string content) {
      if (closed || string.IsNullOrWhiteSpace(content))
        return;
      JToken root;
      try {
        root = JToken.Parse(content);
      } catch (JsonReaderException) {
        return;
      }
      schemaValues = new SchemaValues();
      properties.Values = schemaValues;
      if (this is IJsonListener && Utils.ToBool(properties.GetItem("setusesink"), false)) {
        Sink(root);
        return;
      }
      foreach (KeyValuePair<string, string> entry in schema.Entries) {
        // Below the root as the repeat path ("/json": the reply is the row), the paging values are the reply's as well.
        if (repeatElements.Any(r => Under(entry.Key, r) != null && r.TrimEnd('/') != "/json"))
          continue;
        foreach (JToken found in At(root, entry.Key)) {
          if (found is JValue && ((JValue)found).Value != null) {
            if (!schemaValues.ContainsKey(entry.Value))
              schemaValues.Put(entry.Value, new ArrayList<string>());
            schemaValues.Get(entry.Value).Add(Text(found));
          }
        }
      }
      foreach (string repeat in repeatElements) {
        bool members = repeat.TrimEnd('/').EndsWith("/*");
        foreach (JToken found in members ? At(root, repeat.TrimEnd('/').TrimEnd('*')).OfType<JObject>().SelectMany(o => o.Properties()) : At(root, repeat)) {
          JToken value = found is JProperty ? ((JProperty)found).Value : found;
          int before = pending.Count;
          if (value is JArray) {
            foreach (JToken element in (JArray)value)
              AddRows(element, repeat);
          } else if (value is JObject) {
            AddRows(value, repeat);
          }
          for (int i = before; pushRepeatElement != null && found is JProperty && i < pending.Count; i++)
            pending[i].SetAttr(pushRepeatElement, ((JProperty)found).Name);
        }
      }
      foreach (HubSpotScriptItem row in pending)
        properties.Push(row);
      pending.Clear();
    }

    /// <summary>
    /// The rows of an element of the repeat path: the element itself, or the elements of its sub-repeat paths. Sub
    /// rows carry the element's values (without the sub rows' arrays) and their own under their path ("a/b" as
    /// "a.b.name").
    /// </summary>
    private void AddRows(JToken element, string repeat) {
      List<HubSpotScriptItem> rows = new List<HubSpotScriptItem>();
      List<string> prefixes = new List<string>();
      HashSet<string> fields = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
      foreach (string sub in subRepeatPaths) {
        string relative = Under(sub, repeat);
        if (relative == null)
          continue;
        string prefix = relative.Trim('/').Replace('/', '.');
        prefixes.Add(prefix);
        foreach (KeyValuePair<JToken, List<KeyValuePair<string, JToken>>> reached in Walk(element, relative.Trim('/').Split('/'), 0, "", new List<KeyValuePair<string, JToken>>()))
          foreach (JToken item in reached.Key is JArray ? (IEnumerable<JToken>)reached.Key : new[] { reached.Key }) {
            HubSpotScriptItem row = Row(element, repeat, sub);
            // The members of the arrays on the way ("results" of "/results/values") give the row their values, as the
            // repeat element does: under their path, and the schema's paths below them.
            foreach (KeyValuePair<string, JToken> member in reached.Value) {
              string at = member.Key.Replace('/', '.');
              row.ClearAttrs(at);
              Flatten(row, at, member.Value);
              foreach (string attr in row.ListAttrs())
                if (attr.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                  row.ClearAttrs(attr);
              foreach (KeyValuePair<string, string> entry in schema.Entries) {
                string path = Under(entry.Key, repeat.TrimEnd('/') + "/" + member.Key);
                JToken value = path == null || Under(entry.Key, sub) != null ? null : At(member.Value, path).FirstOrDefault();
                if (value != null)
                  row.SetAttr(entry.Value, Text(value));
              }
            }
            HubSpotScriptItem own = new HubSpotScriptItem();
            Flatten(own, "", item);
            foreach (string name in own.ListAttrs()) {
              fields.Add(name);
              row.SetAttr(prefix + "." + name, own.GetAttr(name));
            }
            foreach (KeyValuePair<string, string> entry in schema.Entries) {
              string path = Under(entry.Key, sub);
              JToken value = path == null ? null : At(item, path).FirstOrDefault();
              if (value != null)
                row.SetAttr(entry.Value, Text(value));
            }
            rows.Add(row);
          }
      }
      if (prefixes.Count == 0) {
        pending.Add(Row(element, repeat, null));
        return;
      }
      // The sub rows have one shape: a field any of them has, under every sub-repeat path, empty where the row has none.
      foreach (HubSpotScriptItem row in rows) {
        foreach (string prefix in prefixes)
          foreach (string field in fields)
            if (row.GetAttrCount(prefix + "." + field) == 0)
              row.SetAttr(prefix + "." + field, null);
        pending.Add(row);
      }
    }

    private HubSpotScriptItem Row(JToken element, string repeat, string sub) {
      HubSpotScriptItem row = new HubSpotScriptItem();
      Flatten(row, "", element);
      if (sub != null)
        foreach (string path in subRepeatPaths) {
          string relative = Under(path, repeat);
          if (relative != null)
            foreach (string attr in row.ListAttrs())
              if (attr.StartsWith(relative.Trim('/').Replace('/', '.'), StringComparison.OrdinalIgnoreCase))
                row.ClearAttrs(attr);
        }
      foreach (KeyValuePair<string, string> entry in schema.Entries) {
        string relative = Under(entry.Key, repeat);
        if (relative == null || (sub != null && subRepeatPaths.Any(p => Under(entry.Key, p) != null)))
          continue;
        JToken value = At(element, relative).FirstOrDefault();
        if (value != null)
          row.SetAttr(entry.Value, Text(value));
      }
      foreach (KeyValuePair<string, string> entry in aggregateSchema.Entries) {
        string relative = Under(entry.Key, repeat);
        JToken value = relative == null ? null : At(element, relative).FirstOrDefault();
        if (value != null)
          row.SetAttr(entry.Value, value.ToString(Formatting.None));
      }
      return row;
    }

    /// <summary>
    /// What a path's steps reach from an element ("results/values": the values of each member of results), each with the
    /// members of the arrays passed on the way by the path they stand at ("results").
    /// </summary>
    private static IEnumerable<KeyValuePair<JToken, List<KeyValuePair<string, JToken>>>> Walk(JToken token, string[] steps, int index, string at, List<KeyValuePair<string, JToken>> chain) {
      if (index == steps.Length) {
        yield return new KeyValuePair<JToken, List<KeyValuePair<string, JToken>>>(token, chain);
        yield break;
      }
      JToken next = token is JObject ? ((JObject)token)[steps[index]] : null;
      if (next == null)
        yield break;
      string path = at.Length == 0 ? steps[index] : at + "/" + steps[index];
      IEnumerable<JToken> members = index < steps.Length - 1 && next is JArray ? (IEnumerable<JToken>)next : new[] { next };
      foreach (JToken member in members) {
        List<KeyValuePair<string, JToken>> passed = chain;
        if (member != next) {
          passed = new List<KeyValuePair<string, JToken>>(chain);
          passed.Add(new KeyValuePair<string, JToken>(path, member));
        }
        foreach (KeyValuePair<JToken, List<KeyValuePair<string, JToken>>> reached in Walk(member, steps, index + 1, path, passed))
          yield return reached;
      }
    }

    /// <summary>The part of a path below a repeat path ("/json/results/a/b" under "/json/results/" is "a/b"); null when it is not below it.</summary>
    private static string Under(string path, string repeat) {
      string prefix = repeat.TrimEnd('/') + "/";
      return path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && path.Length > prefix.Length ? path.Substring(prefix.Length) : null;
    }

    /// <summary>What a path ("/json/a/b", or "a/b" from a row) reaches; the members of an array on the way are each followed.</summary>
    private static IEnumerable<JToken> At(JToken root, string path) {
      List<JToken> current = new List<JToken> { root };
      foreach (string step in path.Split('/')) {
        if (step.Length == 0 || step == "json")
          continue;
        List<JToken> next = new List<JToken>();
        foreach (JToken token in current) {
          if (token is JObject && ((JObject)token)[step] != null)
            next.Add(((JObject)token)[step]);
          else if (token is JArray)
            foreach (JToken element in (JArray)token)
              if (element is JObject && ((JObject)element)[step] != null)
                next.Add(((JObject)element)[step]);
        }
        current = next;
      }
      return current;
    }

    private static string Text(JToken token) {
      if (token is JValue) {
        JValue value = (JValue)token;
        if (value.Value == null)
          return null;
        if (value.Type == JTokenType.Boolean)
          return (bool)value ? "true" : "false";
        return Convert.ToString(value.Value, System.Globalization.CultureInfo.InvariantCulture);
      }
      return token.ToString(Formatting.None);
    }

    private static void Flatten(HubSpotScriptItem row, string prefix, JToken token) {
      if (token is JObject) {
        foreach (JProperty p in ((JObject)token).Properties())
          Flatten(row, prefix.Length == 0 ? p.Name : prefix + "." + p.Name, p.Value);
      } else if (token is JArray) {
        if (prefix.Length > 0)
          row.SetAttr(prefix, token.ToString(Formatting.None));
      } else if (prefix.Length > 0) {
        row.SetAttr(prefix, Text(token));
      }
    }

    // Sink mode: the element being read (its path from "/json" and its text), the row of the repeat element it is
    // in, and the rows' columns by name (one map for the rows of a reply).
    public System.Text.StringBuilder currentPath = new System.Text.StringBuilder();
    public System.Text.StringBuilder currentText = new System.Text.StringBuilder();
    public ValueList currentRow;
    public bool inRepeatElement;
    public EvdeFen.Sql.HubSpot.NameIndexMap columnIndexes = new EvdeFen.Sql.HubSpot.NameIndexMap();
    private string repeatAt;
    private bool nullText;

    /// <summary>
    /// The end of a value: in a repeat element, the value of the row's column named by its path below the repeat
    /// path ("source-type", "a.b"); outside, the value of the schema's path it stands at ("/json/offset").
    /// </summary>
    public void EndElement(string name) {
      string path = currentPath.ToString();
      string value = nullText ? null : currentText.ToString();
      if (inRepeatElement) {
        string column = path.Length > repeatAt.Length ? path.Substring(repeatAt.Length + 1).Replace('/', '.') : name;
        object index = columnIndexes.Get(column);
        if (index == null) {
          index = columnIndexes.Size();
          columnIndexes.Put(column, index);
        }
        currentRow.Set(value, (int)index);
        return;
      }
      foreach (KeyValuePair<string, string> entry in schema.Entries)
        if (value != null && string.Equals(entry.Key, path, StringComparison.OrdinalIgnoreCase)) {
          if (!schemaValues.ContainsKey(entry.Value))
            schemaValues.Put(entry.Value, new ArrayList<string>());
          schemaValues.Get(entry.Value).Add(value);
        }
    }

    /// <summary>Reads a reply in sink mode and hands on its rows, one a repeat element.</summary>
    private void Sink(JToken root) {
      columnIndexes = new EvdeFen.Sql.HubSpot.NameIndexMap();
      Element(root, "/json", "json");
      foreach (HubSpotScriptItem row in pending)
        properties.Push(row);
      pending.Clear();
    }

    /// <summary>
    /// One element, in document order: the members of an object and of an array each at their path (an array's at
    /// the array's own); an element at a repeat path ("*" a step of any name) starts a row, which ends with it; inside
    /// a row an array is one value, its JSON text.
    /// </summary>
    private void Element(JToken token, string path, string name) {
      if (token is JArray && !inRepeatElement) {
        foreach (JToken item in (JArray)token)
          Element(item, path, name);
        return;
      }
      bool starts = !inRepeatElement && repeatElements.Any(r => Matches(path, r));
      if (starts) {
        inRepeatElement = true;
        repeatAt = path;
        currentRow = new ValueList();
      }
      if (token is JObject) {
        foreach (JProperty member in ((JObject)token).Properties())
          Element(member.Value, path + "/" + member.Name, member.Name);
      } else {
        currentPath.Length = 0;
        currentPath.Append(path);
        currentText.Length = 0;
        string text = Text(token);
        nullText = text == null;
        currentText.Append(text);
        ((IJsonListener)this).EndElement(name);
      }
      if (starts) {
        HubSpotScriptItem row = new HubSpotScriptItem();
        foreach (KeyValuePair<string, object> column in columnIndexes.OrderBy(c => (int)c.Value)) {
          object value = currentRow.Get((int)column.Value);
          if ((int)column.Value < currentRow.Size())
            row.SetAttr(column.Key, value is ValueList ? string.Join(",", (ValueList)value) : (string)value);
        }
        pending.Add(row);
        inRepeatElement = false;
        currentRow = null;
      }
    }

    private static bool Matches(string path, string repeat) {
      string[] have = path.Trim('/').Split('/'), want = repeat.Trim('/').Split('/');
      if (have.Length != want.Length)
        return false;
      for (int i = 0; i < have.Length; i++)
        if (want[i] != "*" && !string.Equals(have[i], want[i], StringComparison.OrdinalIgnoreCase))
          return false;
      return true;
    }
  }
}
