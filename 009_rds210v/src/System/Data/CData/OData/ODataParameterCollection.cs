using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.CData.OData {
  /// <summary>The parameters of a command; names match with or without the leading @.</summary>
  public class ODataParameterCollection : DbParameterCollection {
    private readonly List<ODataParameter> items = new List<ODataParameter>();

    private static string Bare(string name) {
      return name == null ? "" : name.TrimStart('@', ':', '?');
    }

    public ODataParameter Add(string name, object value) {
      ODataParameter p = new ODataParameter(name, value);
      items.Add(p);
      return p;
    }

    public ODataParameter AddWithValue(string name, object value) {
      return Add(name, value);
    }

    /// <summary>
    /// Anything that is not an ODataParameter fails the cast with InvalidCastException. The return
    /// value is the new item's index.
    /// </summary>
    public override int Add(object value) {
      items.Add((ODataParameter)value);
      return items.Count - 1;
    }

    public override void AddRange(Array values) {
      foreach (object v in values)
        Add(v);
    }

    public override void Clear() { items.Clear(); }
    public override bool Contains(object value) { return items.Contains(value as ODataParameter); }
    public override bool Contains(string value) { return IndexOf(value) >= 0; }
    public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
    public override int Count { get { return items.Count; } }
    public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    public override int IndexOf(object value) { return items.IndexOf(value as ODataParameter); }

    /// <summary>
    /// The match ignores case and the first one wins, so when two parameters share a name, the
    /// later ones can be reached only by index.
    /// </summary>
    public override int IndexOf(string parameterName) {
      for (int i = 0; i < items.Count; i++)
        if (string.Equals(Bare(items[i].ParameterName), Bare(parameterName), StringComparison.OrdinalIgnoreCase))
          return i;
      return -1;
    }

    public override void Insert(int index, object value) { items.Insert(index, (ODataParameter)value); }
    public override bool IsFixedSize { get { return false; } }
    public override bool IsReadOnly { get { return false; } }
    public override bool IsSynchronized { get { return false; } }
    public override void Remove(object value) { items.Remove(value as ODataParameter); }
    public override void RemoveAt(int index) { items.RemoveAt(index); }
    /// <summary>
    /// An unknown name gives IndexOf -1, which List.RemoveAt rejects with
    /// ArgumentOutOfRangeException.
    /// </summary>
    public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOf(parameterName)); }
    public override object SyncRoot { get { return items; } }
    protected override DbParameter GetParameter(int index) { return items[index]; }

    /// <summary>
    /// Returns null rather than throwing when no parameter has that name.
    /// </summary>
    protected override DbParameter GetParameter(string parameterName) {
      int i = IndexOf(parameterName);
      return i < 0 ? null : items[i];
    }

    protected override void SetParameter(int index, DbParameter value) { items[index] = (ODataParameter)value; }

    /// <summary>
    /// Replaces the parameter in place and keeps its position; an unknown name makes the list
    /// indexer throw.
    /// </summary>
    protected override void SetParameter(string parameterName, DbParameter value) {
      items[IndexOf(parameterName)] = (ODataParameter)value;
    }
  }
}
