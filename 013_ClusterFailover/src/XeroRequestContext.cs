using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// The part's request context: the values of a request or of one reply row. Named values are
  /// kept apart from indexed ones ("xmlRequestPath#" adds to the list of xmlRequestPath). A row
  /// made from a result payload holds the payload's values under its column names.
  /// </summary>
  internal class XeroRequestContext : IRequestContext {
    private StringIndexMap<string, string> values = new StringIndexMap<string, string>();
    private readonly StringIndexMap<string, List<string>> lists = new StringIndexMap<string, List<string>>();
    private readonly ResultEnvelope envelope;

    public XeroRequestContext() {
    }

    /// <summary>A row of a result: its values are set from the payload when asked to.</summary>
    public XeroRequestContext(ResultEnvelope envelope, bool load) {
      this.envelope = envelope ?? new ResultEnvelope("", null);
      if (load)
        this.envelope.CopyTo(this);
    }

    /// <summary>The result this row came from.</summary>
    public ResultEnvelope GetEnvelope() {
      return envelope ?? new ResultEnvelope("", null);
    }

    /// <summary>The value of a name; for an indexed name without a plain value, its first value.</summary>
    public string GetValue(string name) {
      if (values.ContainsKey(name))
        return values.Get(name);
      List<string> list = lists.Get(name);
      return list != null && list.Count > 0 ? list[0] : null;
    }

    public StringIndexMap<string, string> GetValues() {
      return values;
    }

    public void SetValue(string name, string value) {
      if (name.EndsWith("#", StringComparison.Ordinal))
        List(name.Substring(0, name.Length - 1)).Add(value);
      else
        values.Put(name, value);
    }

    public string GetIndexedValue(string name, int index) {
      List<string> list = lists.Get(name);
      return list != null && index >= 0 && index < list.Count ? list[index] : null;
    }

    public void SetIndexedValue(string name, string value, int index) {
      List<string> list = List(name);
      while (list.Count <= index)
        list.Add(null);
      list[index] = value;
    }

    public int GetCount(string name) {
      List<string> list = lists.Get(name);
      return list == null ? 0 : list.Count;
    }

    public void RemoveValue(string name) {
      if (name == "*") {
        values.Clear();
        lists.Clear();
        return;
      }
      values.Remove(name);
      lists.Remove(name);
    }

    public IEnumerable<string> GetNames() {
      return values.Keys;
    }

    public void ReplaceValues(StringIndexMap<string, string> source) {
      StringIndexMap<string, string> copy = new StringIndexMap<string, string>();
      foreach (string key in source.Keys)
        copy.Put(key, source.Get(key));
      values = copy;
    }

    public void StartRow(bool keepValues) {
      if (!keepValues) {
        values = new StringIndexMap<string, string>();
        lists.Clear();
      }
    }

    private List<string> List(string name) {
      List<string> list = lists.Get(name);
      if (list == null) {
        list = new List<string>();
        lists.Put(name, list);
      }
      return list;
    }
  }
}
