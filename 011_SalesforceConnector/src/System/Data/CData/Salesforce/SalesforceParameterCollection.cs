namespace System.Data.CData.Salesforce
{
  using System.Collections;
  using System.Collections.Generic;
  using System.Data.Common;

  /// <summary>
  /// The parameters of a SalesforceCommand.
  /// </summary>
  public sealed class SalesforceParameterCollection : DbParameterCollection
  {
    private readonly List<SalesforceParameter> items = new List<SalesforceParameter>();

    public override int Count { get { return items.Count; } }
    public override object SyncRoot { get { return ((ICollection)items).SyncRoot; } }

    public SalesforceParameter Add(string name, object value)
    {
      SalesforceParameter parameter = new SalesforceParameter(name, value);
      items.Add(parameter);
      return parameter;
    }

    /// <summary>
    /// A value that is not a SalesforceParameter throws InvalidCastException. The index of the new
    /// item is returned.
    /// </summary>
    public override int Add(object value) { items.Add((SalesforceParameter)value); return items.Count - 1; }
    public override void AddRange(Array values) { foreach (object value in values) Add(value); }
    public override void Clear() { items.Clear(); }
    public override bool Contains(object value) { return items.Contains((SalesforceParameter)value); }
    public override bool Contains(string value) { return IndexOf(value) >= 0; }
    public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
    public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    public override int IndexOf(object value) { return items.IndexOf((SalesforceParameter)value); }

    public override int IndexOf(string parameterName)
    {
      for (int i = 0; i < items.Count; i++)
        if (string.Equals(Trim(items[i].ParameterName), Trim(parameterName), StringComparison.OrdinalIgnoreCase))
          return i;
      return -1;
    }

    public override void Insert(int index, object value) { items.Insert(index, (SalesforceParameter)value); }
    public override void Remove(object value) { items.Remove((SalesforceParameter)value); }
    public override void RemoveAt(int index) { items.RemoveAt(index); }
    /// <summary>
    /// An unknown name gives -1, so this throws ArgumentOutOfRangeException. The same holds for
    /// GetParameter and SetParameter by name.
    /// </summary>
    public override void RemoveAt(string parameterName) { RemoveAt(IndexOf(parameterName)); }
    protected override DbParameter GetParameter(int index) { return items[index]; }
    protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }
    protected override void SetParameter(int index, DbParameter value) { items[index] = (SalesforceParameter)value; }
    protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = (SalesforceParameter)value; }

    private static string Trim(string name)
    {
      // TrimStart removes every leading @, so "@@x" becomes "x".
      return name == null ? "" : name.TrimStart('@');
    }

    internal global::EvdeFen.Sql.QueryParameterCollection ToQueryParameters()
    {
      global::EvdeFen.Sql.QueryParameterCollection result = new global::EvdeFen.Sql.QueryParameterCollection();
      foreach (SalesforceParameter parameter in items)
        result.Add(new global::EvdeFen.Sql.QueryParameter(Trim(parameter.ParameterName), parameter.Value));
      return result;
    }
  }
}
