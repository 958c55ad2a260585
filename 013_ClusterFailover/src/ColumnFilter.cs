using System;
using System.Collections.Generic;

/// <summary>The values of one system-table row, by column position.</summary>
internal sealed class ColumnFilter {
  private readonly List<string> values;

  public ColumnFilter(int capacity) {
    values = new List<string>(capacity);
  }

  /// <summary>Makes room for the given number of values, each null until set.</summary>
  public void EnsureSize(int count) {
    while (values.Count < count)
      values.Add(null);
  }

  /// <summary>Sets the value at a position.</summary>
  public void Set(int index, string value) {
    EnsureSize(index + 1);
    values[index] = value;
  }

  public string Get(int index) {
    return index < values.Count ? values[index] : null;
  }

  public int Count {
    get { return values.Count; }
  }
}
