/*
 * Serves table, view and schema listings from static arrays that start empty. GetTables
 * concatenates view and table entries in the order the requested types name them, and GetSchemas
 * returns the schema array itself.
 */
using System;
using EvdeFen.Sql;

namespace SharePointConnector
{
  internal partial class TableListProxy : ProxyIDataAccess
  {
    static TableListProxy()
    {
      TableEntries = new TableInfo[0];
      ViewEntries = new TableInfo[0];
      SchemaEntries = new SchemaInfo[0];
    }
    public override TableInfo[] GetTables(string catalog, string schema, string tablenamePattern, string[] types)
    {
      TableInfo[] rtnValue = new TableInfo[0];
      for (int i = 0; i < types.Length; i++)
      {
        // Matching ignores case. Only "views" and "table" add entries, and a repeated type adds
        // its entries again.
        if (StringUtil.EqualsIgnoreCase(types[i], "views"))
        {
          rtnValue = AddAndCopyToNewArray(rtnValue, ViewEntries);
        }
        else if (StringUtil.EqualsIgnoreCase(types[i], "table"))
        {
          rtnValue = AddAndCopyToNewArray(rtnValue, TableEntries);
        }
      }

      return rtnValue;
    }

    /// <summary>
    /// Returns a new array holding newArray followed by values, leaving both inputs unchanged.
    /// </summary>
    private TableInfo[] AddAndCopyToNewArray(TableInfo[] newArray, TableInfo[] values)
    {
      TableInfo[] temp = new TableInfo[newArray.Length + values.Length];
      Array.Copy(newArray, 0, temp, 0, newArray.Length);
      Array.Copy(values, 0, temp, newArray.Length, values.Length);
      TableInfo[] returnValue = temp;
      return returnValue;
    }
    public override SchemaInfo[] GetSchemas(string catalog)
    {
      return SchemaEntries;
    }
  }
}
