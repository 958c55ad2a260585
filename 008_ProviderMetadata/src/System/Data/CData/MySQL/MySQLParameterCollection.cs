using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.CData.MySQL
{
  /// <summary>
  /// The parameters of a MySQLCommand. Names are matched ignoring case and a leading @.
  /// </summary>
  public class MySQLParameterCollection : DbParameterCollection
  {
    private readonly List<MySQLParameter> items = new List<MySQLParameter>();
    private readonly object syncRoot = new object();

    internal static string Bare(string name)
    {
      if (name == null)
        return "";
      return name.StartsWith("@") ? name.Substring(1) : name;
    }

    /// <summary>
    /// Duplicates are not checked. Name lookups then find the first of equal names.
    /// </summary>
    public MySQLParameter Add(string name, object value)
    {
      MySQLParameter parameter = new MySQLParameter(name, value);
      items.Add(parameter);
      return parameter;
    }

    public MySQLParameter AddWithValue(string name, object value)
    {
      return Add(name, value);
    }

    public override int Add(object value)
    {
      // Anything but a MySQLParameter throws InvalidCastException. Null is added as is.
      items.Add((MySQLParameter)value);
      return items.Count - 1;
    }

    public override void AddRange(Array values)
    {
      // Parameters are added one by one, so a bad element leaves the earlier ones added.
      foreach (object value in values)
        Add(value);
    }

    public override void Clear()
    {
      items.Clear();
    }

    public override bool Contains(object value)
    {
      // Another type gives false rather than throwing.
      return items.Contains(value as MySQLParameter);
    }

    public override bool Contains(string value)
    {
      return IndexOf(value) >= 0;
    }

    public override void CopyTo(Array array, int index)
    {
      ((ICollection)items).CopyTo(array, index);
    }

    public override int Count
    {
      get { return items.Count; }
    }

    public override IEnumerator GetEnumerator()
    {
      // Enumerates the list itself, so changing the collection during enumeration throws.
      return items.GetEnumerator();
    }

    protected override DbParameter GetParameter(int index)
    {
      return items[index];
    }

    protected override DbParameter GetParameter(string parameterName)
    {
      int index = IndexOf(parameterName);
      if (index < 0)
        throw new IndexOutOfRangeException("No parameter named " + parameterName + ".");
      return items[index];
    }

    public override int IndexOf(object value)
    {
      return items.IndexOf(value as MySQLParameter);
    }

    public override int IndexOf(string parameterName)
    {
      string name = Bare(parameterName);
      for (int i = 0; i < items.Count; i++)
      {
        // Case and one leading @ are ignored, so "@Id" finds a parameter named "id".
        if (string.Equals(Bare(items[i].ParameterName), name, StringComparison.OrdinalIgnoreCase))
          return i;
      }
      return -1;
    }

    public override void Insert(int index, object value)
    {
      items.Insert(index, (MySQLParameter)value);
    }

    public override bool IsFixedSize
    {
      get { return false; }
    }

    public override bool IsReadOnly
    {
      get { return false; }
    }

    public override bool IsSynchronized
    {
      get { return false; }
    }

    public override void Remove(object value)
    {
      items.Remove((MySQLParameter)value);
    }

    public override void RemoveAt(int index)
    {
      items.RemoveAt(index);
    }

    public override void RemoveAt(string parameterName)
    {
      int index = IndexOf(parameterName);
      // An unknown name is ignored here, whereas the name indexer's getter throws.
      if (index >= 0)
        items.RemoveAt(index);
    }

    protected override void SetParameter(int index, DbParameter value)
    {
      items[index] = (MySQLParameter)value;
    }

    protected override void SetParameter(string parameterName, DbParameter value)
    {
      int index = IndexOf(parameterName);
      // An unknown name adds the parameter at the end. A known name is replaced in place.
      if (index < 0)
        items.Add((MySQLParameter)value);
      else
        items[index] = (MySQLParameter)value;
    }

    public override object SyncRoot
    {
      // No locking is done here. SyncRoot serves only callers that lock on it themselves.
      get { return syncRoot; }
    }

    public new MySQLParameter this[int index]
    {
      get { return items[index]; }
      set { items[index] = value; }
    }

    public new MySQLParameter this[string parameterName]
    {
      get { return (MySQLParameter)GetParameter(parameterName); }
      set { SetParameter(parameterName, value); }
    }
  }
}
