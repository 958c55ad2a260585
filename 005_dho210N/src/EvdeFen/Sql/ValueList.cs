using System;
using System.Collections.Generic;

namespace EvdeFen.Sql {
  /// <summary>
  /// The values of a row by position (the JSON writer's current row, PropertyJsonWriter.SetColumnValue): a value
  /// set past the end grows the row.
  /// </summary>
  internal class ValueList : List<object> {
    public int Size() { return Count; }
    public object Get(int index) { return index >= 0 && index < Count ? this[index] : null; }
    /// <summary>Sets the value at a position (the writer names the value first).</summary>
    public void Set(object value, int index) { SetSize(Math.Max(Count, index + 1)); this[index] = value; }
    /// <summary>The same, index first (HubSpotSelect.SetColumnData).</summary>
    public void Set(int index, object value) { Set(value, index); }
    public void SetSize(int size) {
      while (Count < size)
        Add(null);
      if (Count > size)
        RemoveRange(size, Count - size);
    }
  }
}
