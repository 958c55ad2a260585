using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.CData.HubSpot {
  /// <summary>The parameters of a HubSpotCommand.</summary>
  public sealed class HubSpotParameterCollection : DbParameterCollection {
    private readonly List<HubSpotParameter> items = new List<HubSpotParameter>();

    public override int Count { get { return items.Count; } }
    public override object SyncRoot { get { return items; } }

    /// <summary>
    /// Duplicate names are allowed. When the command binds them, the later parameter with that name
    /// wins.
    /// </summary>
    public HubSpotParameter Add(string name, object value) {
      HubSpotParameter p = new HubSpotParameter(name, value);
      items.Add(p);
      return p;
    }

    /// <summary>
    /// Anything other than a HubSpotParameter throws InvalidCastException. The return value is the
    /// new index, Count - 1.
    /// </summary>
    public override int Add(object value) {
      items.Add((HubSpotParameter)value);
      return items.Count - 1;
    }

    public override void AddRange(Array values) {
      foreach (object v in values)
        Add(v);
    }

    public override void Clear() { items.Clear(); }
    /// <summary>
    /// An argument of any other type is searched for as null.
    /// </summary>
    public override bool Contains(object value) { return items.Contains(value as HubSpotParameter); }
    public override bool Contains(string value) { return IndexOf(value) >= 0; }
    public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
    public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    public override int IndexOf(object value) { return items.IndexOf(value as HubSpotParameter); }

    public override int IndexOf(string parameterName) {
      string name = (parameterName ?? "").TrimStart('@');
      return items.FindIndex(p => string.Equals((p.ParameterName ?? "").TrimStart('@'), name, StringComparison.OrdinalIgnoreCase));
    }

    public override void Insert(int index, object value) { items.Insert(index, (HubSpotParameter)value); }
    public override void Remove(object value) { items.Remove(value as HubSpotParameter); }
    public override void RemoveAt(int index) { items.RemoveAt(index); }
    public override void RemoveAt(string parameterName) { int i = IndexOf(parameterName); if (i >= 0) items.RemoveAt(i); }
    protected override DbParameter GetParameter(int index) { return items[index]; }
    protected override DbParameter GetParameter(string parameterName) { int i = IndexOf(parameterName); return i < 0 ? null : items[i]; }
    protected override void SetParameter(int index, DbParameter value) { items[index] = (HubSpotParameter)value; }
    /// <summary>
    /// Setting an unknown name appends the parameter instead of failing.
    /// </summary>
    protected override void SetParameter(string parameterName, DbParameter value) { int i = IndexOf(parameterName); if (i < 0) items.Add((HubSpotParameter)value); else items[i] = (HubSpotParameter)value; }
  }
}
