/*
 * Holds parsed parts of a query's select list: function calls, dotted column references, key and
 * field mappings, per-object column metadata and count columns. FunctionColumn.GetResultType
 * resolves its first argument through a QueryScope against ObjectMetadata to give aggregate
 * functions their result type.
 */
using EvdeFen.Sql;

using SalesforceConnector;

namespace SalesforceConnector
{
  internal class FunctionColumn
  {
    // Function name
    public readonly string FunctionName;
    // Alias
    public readonly string Alias;
    // Arguments 
    public readonly ColumnReference[] Arguments;

    public FunctionColumn(string functionName, ItemList<ColumnReference> arguments, string alias)
    {
      FunctionName = functionName;
      this.Arguments = arguments.k();
      Alias = alias;
    }

    /// <summary>
    /// True only for count written with no arguments, in any letter case.
    /// </summary>
    public bool IsBareCount()
    {
      return StringUtil.EqualsIgnoreCase(FunctionName, "count") && this.Arguments.Length == 0;
    }
    
    /// <summary>
    /// Returns false only for converttimezone, convertcurrency, format and tolabel, in any letter
    /// case.
    /// </summary>
    public bool IsNotSpecialFunction()
    {
      string name = FunctionName.ToLower();
      return !name.Equals("converttimezone") && !name.Equals("convertcurrency") && !name.Equals("format") && !name.Equals("tolabel");
    }

    /// <summary>
    /// Fixed names and name prefixes are checked first and return fixed types. Only sum, min, max
    /// and converttimezone with at least one argument look up the type of their first argument's
    /// column. Any other function, including sum with no arguments, gives "string".
    /// </summary>
    public string GetResultType(QueryScope scope, NameDictionary<string, ObjectMetadata> objects)
    {
      string name = FunctionName.ToLower();
      if (name.Equals("format"))
      {
        return "string";
      }
      if (name.Equals("convertcurrency"))
      {
        return "decimal";
      }
      if (name.Equals("tolabel"))
      {
        return "string";
      }
      if (name.Equals("count") || name.Equals("count_distinct"))
      {
        return "long";
      }
      if (name.Equals("avg"))
      {
        return "double";
      }
      if (name.StartsWith("calendar_") || name.StartsWith("day_in_") || name.StartsWith("week_in_") || name.StartsWith("fiscal_") || name.Equals("hour_in_day"))
      {
        return "int";
      }
      if ((name.Equals("sum") || name.Equals("min") || name.Equals("max") || name.Equals("converttimezone")) && this.Arguments.Length > 0)
      {
        ObjectMetadata metadata = scope.ResolveColumn(this.Arguments[0], objects, null);
        // The argument's last dotted part, lowercased, is the key used in the resolved object's
        // column map.
        string columnName = this.Arguments[0].LastPart().ToLower();
        return TypeMapper.b(metadata.Columns.U(columnName).Info.GetDataType());
      }
      return "string";
    }

    public override string ToString()
    {
      string[] arguments = new string[this.Arguments.Length];
      for (int index = 0; index < this.Arguments.Length; index++)
      {
        arguments[index] = this.Arguments[index].ToString();
      }
      return FunctionName + "(" + StringUtil.dn(", ", arguments) + ")" + (Alias == null ? "" : " " + Alias);
    }

  }

  /// <summary>
  /// A dotted column path with an optional alias.
  /// </summary>
  internal class ColumnReference
  {
    public readonly string[] Parts;
    // Alias
    public readonly string Alias;
    public readonly bool IsQueryAll;

    public ColumnReference(ItemList<string> parts, string alias)
    {
      Parts = parts.k();
      Alias = alias;
      // A first part ending in "_queryall" in any case sets IsQueryAll, and that nine-character
      // suffix is cut off; e.g. "Account_QueryAll" becomes "Account".
      this.IsQueryAll = Parts[0].ToLower().EndsWith("_queryall");
      if (this.IsQueryAll)
      {
        string lowered = Parts[0].ToLower();
        Parts[0] = Parts[0].Substring(0, lowered.Length - 9);
      }
    }
    public string LastPart()
    {
      return Parts[Parts.Length - 1];
    }
    public override string ToString()
    {
      return StringUtil.dn(".", Parts) + (Alias == null ? "" : " " + Alias);
    }
  }

  internal class ColumnEntry
  {
    public readonly string Name;
    public readonly EvdeFen.Sql.ColumnInfo Info;

    public ColumnEntry(string name, EvdeFen.Sql.ColumnInfo info)
    {
      Name = name;
      this.Info = info;
    }
  }

  internal class FieldMapping
  {
    public readonly string Key;
    public readonly string DisplayName;
    public readonly bool IsPrimary;
    /// <summary>
    /// When useName is true, DisplayName is always "Name" and the given displayName is ignored.
    /// </summary>
    public FieldMapping(string key, string displayName, bool useName, bool isPrimary)
    {
      Key = key;
      this.DisplayName = useName ? "Name" : displayName;
      IsPrimary = isPrimary;
    }
  }

  internal class ObjectMetadata
  {
    public readonly string ObjectName;
    public readonly NameDictionary<string, FieldMapping> Fields;
    public readonly NameDictionary<string, ColumnEntry> Columns;
    public ObjectMetadata(string objectName)
    {
      ObjectName = objectName;
      Fields = new NameDictionary<string, FieldMapping>();
      this.Columns = new NameDictionary<string, ColumnEntry>();
    }
  }

  internal class CompositeKey
  {
    public readonly string Name;
    public readonly string Key;

    /// <summary>
    /// Key is null for a null or empty part list; otherwise the parts are appended in enumeration
    /// order, with "_" written before each part when the builder already holds text.
    /// </summary>
    public CompositeKey(string name, ItemList<string> keyParts)
    {
      Name = name;
      if (keyParts == null || keyParts.Ih() == 0)
      {
        Key = null;
      }
      else
      {
        TextBuilder builder = new TextBuilder();
        using (GenericEnumerator<string> enumerator = keyParts.o())
        {
          while (enumerator.MoveNext())
          {
            string part = enumerator.Current;
            if (builder.x() > 0)
            {
              builder.du("_");
            }
            builder.du(part);
          }
        }
        Key = builder.ToString();
      }
    }
  }

  internal class CountColumn
  {
    public readonly string Name;
    // Alias
    public readonly string Alias;
    public readonly EvdeFen.Sql.ColumnInfo Column;

    public CountColumn(string name, string alias, EvdeFen.Sql.ColumnInfo column)
    {
      Name = name;
      Alias = alias;
      this.Column = column;
    }
    /// <summary>
    /// Matches "$count$" exactly, with case-sensitive comparison.
    /// </summary>
    public bool IsCountAll()
    {
      return Name.Equals("$count$");
    }
  }
}
