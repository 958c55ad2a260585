using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The columns of one table or statement result, in order, with lookups by position and by name
  /// (names match without regard to case).
  /// </summary>
  internal class ColumnMetadataCollection {
    private readonly List<ColumnInfo> columns = new List<ColumnInfo>();

    public ColumnMetadataCollection() {
    }

    public ColumnMetadataCollection(ColumnInfo[] columns) {
      if (columns != null)
        this.columns.AddRange(columns);
    }

    public void Add(ColumnInfo column) {
      columns.Add(column);
    }

    public int Count() {
      return columns.Count;
    }

    public ColumnInfo Get(int index) {
      return columns[index];
    }

    /// <summary>The name of the column at a position.</summary>
    public string GetName(int index) {
      return columns[index].GetColumnName();
    }

    /// <summary>The data type of the column at a position.</summary>
    public int GetDataType(int index) {
      return index < 0 || index >= columns.Count ? -1 : columns[index].GetDataType();
    }

    /// <summary>The position of a column, or -1.</summary>
    public int IndexOf(string name) {
      for (int i = 0; i < columns.Count; i++) {
        if (StringHelper2.EqualsIgnoreCase(columns[i].GetColumnName(), name))
          return i;
      }
      return -1;
    }

    /// <summary>The data type of a column named, or -1.</summary>
    public int GetDataType(string name) {
      return GetDataType(IndexOf(name));
    }

    /// <summary>True when the column at a position is a key column.</summary>
    public bool IsKey(int index) {
      return columns[index].GetIsKey();
    }

    /// <summary>An attribute of the column named, or null.</summary>
    public string GetAttribute(string column, string name) {
      return GetAttribute(IndexOf(column), name);
    }

    /// <summary>
    /// An attribute of the column at a position, as its table definition gives it
    /// ("other:xPath", "info:Required"...); names match without regard to case. Null when the
    /// position or the attribute is absent.
    /// </summary>
    public string GetAttribute(int index, string name) {
      if (index < 0 || index >= columns.Count)
        return null;
      ColumnInfo column = columns[index];
      if (StringHelper2.EqualsIgnoreCase(name, "info:Required"))
        return column.GetIsNullable() ? "false" : "true";
      string value = column.GetExtraInfo(name);
      if (value != null)
        return value;
      string[] names = column.ListExtraInfoNames();
      if (names != null) {
        foreach (string candidate in names) {
          if (StringHelper2.EqualsIgnoreCase(candidate, name))
            return column.GetExtraInfo(candidate);
        }
      }
      return null;
    }
  }
}
