using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The table definitions (.rsd scripts) that give each table its API address and columns: read
  /// from the connection's Location folder when it holds them, else from the ones the part ships.
  /// A definition's rsb:info gives the table (title, description, other:schema and the slice
  /// settings) and its attr elements the columns (xs:type, key, readonly, required, other:*).
  /// </summary>
  internal static class TableDefinitions {
    private const string ResourcePrefix = "schema.";
    private static readonly XNamespace Rsb = "http://www.melmetro.com/ns/rsbscript/2";
    private static readonly XNamespace Other = "http://apiscript.com/other?v1";

    /// <summary>The names of the tables defined for a schema (ACCOUNTING, FILES...), in name order.</summary>
    public static List<string> GetTableNames(string location, string schema) {
      SortedSet<string> names = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
      foreach (string name in ListDefinitions(location)) {
        XElement info = Load(location, name).Element(Rsb + "info");
        if (schema == null || StringHelper2.EqualsIgnoreCase((string)info.Attribute(Other + "schema"), schema))
          names.Add(name);
      }
      return new List<string>(names);
    }

    public static TableInfo GetTable(string location, string catalog, string table) {
      XElement script = Load(location, table);
      if (script == null)
        return null;
      XElement info = script.Element(Rsb + "info");
      bool readOnly = script.Elements(Rsb + "script").Count() <= 1;
      return new TableInfo(catalog, (string)info.Attribute(Other + "schema"), (string)info.Attribute("title"),
        readOnly ? "VIEW" : "TABLE", null, (string)info.Attribute("description"), false, Extras(info));
    }

    /// <summary>The columns of a table, in definition order, or null when the table is not defined.</summary>
    public static ColumnInfo[] GetColumns(string location, string catalog, string table) {
      XElement script = Load(location, table);
      if (script == null)
        return null;
      XElement info = script.Element(Rsb + "info");
      string schema = (string)info.Attribute(Other + "schema");
      string title = (string)info.Attribute("title");
      List<ColumnInfo> columns = new List<ColumnInfo>();
      foreach (XElement attr in info.Elements("attr")) {
        int ordinal = columns.Count;
        string type = null;
        foreach (XAttribute a in attr.Attributes()) {
          if (a.Name.LocalName == "type")
            type = a.Value;
        }
        int dataType = DataTypeOf(type);
        bool key = Flag(attr, "key");
        columns.Add(new ColumnInfo(ordinal, catalog, schema, title, (string)attr.Attribute("name"), dataType, -1,
          dataType == (int)System.Data.DbType.String ? 2000 : 0, 0, 0, false, false, false, !key && !Flag(attr, "required"),
          Flag(attr, "readonly"), key, false, (string)attr.Attribute("desc"), null, Extras(attr)));
      }
      return columns.ToArray();
    }

    /// <summary>
    /// The request values a table's script sets for a method (GET, POST, MERGE, DELETE): its
    /// rsb:set values, then those of the method's script, and the operation its rsb:call names.
    /// Null when the table is not defined or has no script for the method.
    /// </summary>
    public static IRequestContext GetRequest(string location, string table, string method, out string operation) {
      operation = null;
      XElement script = Load(location, table);
      if (script == null)
        return null;
      XElement methodScript = null;
      foreach (XElement candidate in script.Elements(Rsb + "script")) {
        if (StringHelper2.EqualsIgnoreCase((string)candidate.Attribute("method"), method))
          methodScript = candidate;
      }
      if (methodScript == null)
        return null;
      XeroRequestContext request = new XeroRequestContext();
      foreach (XElement set in script.Elements(Rsb + "set").Concat(methodScript.Elements(Rsb + "set")))
        request.SetValue((string)set.Attribute("attr"), (string)set.Attribute("value"));
      XElement call = methodScript.Element(Rsb + "call");
      operation = call == null ? null : (string)call.Attribute("op");
      return request;
    }

    private static int DataTypeOf(string type) {
      switch ((type ?? "string").ToLowerInvariant()) {
        case "bool": return (int)System.Data.DbType.Boolean;
        case "int": return (int)System.Data.DbType.Int32;
        case "long": return (int)System.Data.DbType.Int64;
        case "decimal": return (int)System.Data.DbType.Decimal;
        case "double": return (int)System.Data.DbType.Double;
        case "date": return (int)System.Data.DbType.Date;
        case "datetime": return (int)System.Data.DbType.DateTime;
        default: return (int)System.Data.DbType.String;
      }
    }

    private static bool Flag(XElement element, string name) {
      return StringHelper2.ParseBool((string)element.Attribute(name), false);
    }

    /// <summary>The other:* settings of an element, as name/value pairs ("other:xPath", "Name"...).</summary>
    private static IList<string> Extras(XElement element) {
      List<string> extras = new List<string>();
      foreach (XAttribute a in element.Attributes()) {
        if (a.Name.Namespace == Other) {
          extras.Add("other:" + a.Name.LocalName);
          extras.Add(a.Value);
        }
      }
      return extras;
    }

    private static IEnumerable<string> ListDefinitions(string location) {
      List<string> names = new List<string>();
      if (!StringHelper2.IsNullOrEmpty(location) && Directory.Exists(location)) {
        foreach (string file in Directory.GetFiles(location, "*.rsd"))
          names.Add(Path.GetFileNameWithoutExtension(file));
      }
      if (names.Count > 0)
        return names;
      foreach (string resource in typeof(TableDefinitions).Assembly.GetManifestResourceNames()) {
        if (resource.StartsWith(ResourcePrefix, StringComparison.Ordinal) && resource.EndsWith(".rsd", StringComparison.OrdinalIgnoreCase))
          names.Add(resource.Substring(ResourcePrefix.Length, resource.Length - ResourcePrefix.Length - 4));
      }
      return names;
    }

    private static XElement Load(string location, string table) {
      if (StringHelper2.IsNullOrEmpty(table))
        return null;
      foreach (string name in ListDefinitions(location)) {
        if (!StringHelper2.EqualsIgnoreCase(name, table))
          continue;
        string file = StringHelper2.IsNullOrEmpty(location) ? null : Path.Combine(location, name + ".rsd");
        if (file != null && File.Exists(file))
          return XDocument.Load(file).Root;
        using (Stream stream = typeof(TableDefinitions).Assembly.GetManifestResourceStream(ResourcePrefix + name + ".rsd"))
          return stream == null ? null : XDocument.Load(stream).Root;
      }
      return null;
    }
  }
}
