using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>Script item of the runtime: attributes with one or more values.</summary>
  internal class HubSpotScriptItem : ScriptItem {
    public void SetValue(string name, string value){ if (name.EndsWith("#")) AppendAttr(name.Substring(0, name.Length - 1), value); else SetAttr(name, value); }
    /// <summary>
    /// The value of an attribute. A row read from a reply names its values by their path with
    /// dots ("properties.email.value"); handlers may name the same path with underscores
    /// ("properties_email_value", as GetColumns gives the columns), which finds it too.
    /// </summary>
    public string GetValue(string name){
      name = name.TrimEnd('#');
      if (GetAttrCount(name) > 0 || name.IndexOf('_') < 0)
        return GetAttr(name);
      string wanted = name.Replace('.', '_');
      foreach (string attr in ListAttrs())
        if (string.Equals(attr.Replace('.', '_'), wanted, StringComparison.OrdinalIgnoreCase))
          return GetAttr(attr);
      return GetAttr(name);
    }
    public string GetValue(int index){ string[] names = ListAttrs(); return index >= 0 && index < names.Length ? GetAttr(names[index]) : null; }
    public void SetValueAt(string name, string value, int index){ SetAttr(name.TrimEnd('#') + "#" + (index + 1), value); }
    public string GetValueAt(string name, int index){ return GetAttr(name.TrimEnd('#'), index); }
    public int GetValueCount(string name){ return GetAttrCount(name.TrimEnd('#')); }
    public void ClearValues(string name){ ClearAttrs(name.TrimEnd('#')); }
    public void AddValue(string name, string value){ AppendAttr(name.TrimEnd('#'), value); }
    public string[] ListNames(){ return ListAttrs(); }
    /// <summary>Whether the item holds any attribute.</summary>
    public bool HasValues(){ return ListAttrs().Length > 0; }
    /// <summary>Whether the row is a result the call produced (set by the handlers).</summary>
    public bool Success;
    public void vy(bool success){ Success = success; }

    /// <summary>The row's column names (lower-cased, dots as underscores) with their positions in GetRowValues.</summary>
    public KeyValueTable GetColumns(){
      KeyValueTable columns = new KeyValueTable();
      string[] names = ListAttrs();
      for (int i = 0; i < names.Length; i++)
        columns.E(names[i].ToLowerInvariant().Replace('.', '_'), i);
      columns.Cleared = () => ClearAttrs(null);
      return columns;
    }

    /// <summary>The row's values, in the order of GetColumns.</summary>
    public RowValues GetRowValues(){
      RowValues values = new RowValues();
      foreach (string name in ListAttrs())
        values.Add(GetAttr(name));
      return values;
    }

    private KeyValueTable pendingColumns;
    private RowValues pendingValues;

    /// <summary>Takes the columns of a row; with the values (SetRowValues) they become this item's attributes.</summary>
    public void SetColumns(object columns){ pendingColumns = columns as KeyValueTable; Apply(); }

    /// <summary>Takes the values of a row; with the columns (SetColumns) they become this item's attributes.</summary>
    public void SetRowValues(object values){ pendingValues = values as RowValues; Apply(); }

    private void Apply(){
      if (pendingColumns == null || pendingValues == null)
        return;
      ItemEnumeration keys = pendingColumns.q();
      while (keys.vy()){
        object key = keys.vx();
        object value = pendingValues.X((int)pendingColumns.C(key));
        SetAttr((string)key, value == null ? null : value.ToString());
      }
      pendingColumns = null;
      pendingValues = null;
    }
  }
}
