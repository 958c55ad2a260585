using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace System.Data.CData.OData {
  /// <summary>
  /// What the service's $metadata document declares: entity sets with their key, properties and
  /// navigation properties, and the function and action imports.
  /// </summary>
  internal class ODataModel {
    /// <summary>
    /// Property is shared by entity properties and operation parameters. IsKey is only ever set for
    /// entity properties.
    /// </summary>
    internal class Property {
      public string Name;
      public string EdmType;
      public bool Nullable = true;
      public bool IsKey;
    }

    internal class Navigation {
      public string Name;
      public string TargetSet;
      public bool IsCollection;
    }

    internal class EntitySet {
      public string Name;
      public string TypeName;
      public List<Property> Properties = new List<Property>();
      public List<Navigation> Navigations = new List<Navigation>();

      /// <summary>
      /// Keys is re-evaluated on each read and follows property declaration order, not the order of
      /// the Key element.
      /// </summary>
      public IEnumerable<Property> Keys {
        get { return Properties.Where(p => p.IsKey); }
      }

      public Property Find(string name) {
        return Properties.FirstOrDefault(p => StringExtensions.equalsIgnoreCase(p.Name, name));
      }
    }

    internal class Operation {
      public string Name;
      public bool IsAction;
      public string ReturnType;
      public List<Property> Parameters = new List<Property>();
    }

    public readonly List<EntitySet> EntitySets = new List<EntitySet>();
    public readonly List<Operation> Operations = new List<Operation>();

    public EntitySet FindSet(string name) {
      return EntitySets.FirstOrDefault(s => StringExtensions.equalsIgnoreCase(s.Name, name));
    }

    public Operation FindOperation(string name) {
      return Operations.FirstOrDefault(o => StringExtensions.equalsIgnoreCase(o.Name, name));
    }

    /// <summary>Reads an OData v4 CSDL ($metadata) document.</summary>
    public static ODataModel Parse(string xml) {
      XDocument doc = XDocument.Parse(xml);
      ODataModel model = new ODataModel();
      // Elements are matched on local name only, so the XML namespace of the CSDL document does
      // not matter.
      List<XElement> schemas = doc.Descendants().Where(e => e.Name.LocalName == "Schema").ToList();
      // Keys are built from the schema Namespace, so an EntitySet whose EntityType is written with
      // a schema alias finds no type here.
      Dictionary<string, XElement> types = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);
      Dictionary<string, XElement> operations = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);
      foreach (XElement schema in schemas) {
        string ns = (string)schema.Attribute("Namespace");
        foreach (XElement t in schema.Elements().Where(e => e.Name.LocalName == "EntityType"))
          types[ns + "." + (string)t.Attribute("Name")] = t;
        // Functions and actions share one dictionary keyed by qualified name. An overload, or a
        // function and an action with the same name, overwrites the earlier entry, so only the
        // last one declared is ever resolved.
        foreach (XElement o in schema.Elements().Where(e => e.Name.LocalName == "Function" || e.Name.LocalName == "Action"))
          operations[ns + "." + (string)o.Attribute("Name")] = o;
      }
      foreach (XElement container in doc.Descendants().Where(e => e.Name.LocalName == "EntityContainer")) {
        foreach (XElement es in container.Elements().Where(e => e.Name.LocalName == "EntitySet")) {
          EntitySet set = new EntitySet();
          set.Name = (string)es.Attribute("Name");
          set.TypeName = (string)es.Attribute("EntityType");
          XElement type;
          // When the type is not resolved, the set is still added with empty Properties and
          // Navigations.
          if (set.TypeName != null && types.TryGetValue(set.TypeName, out type)) {
            HashSet<string> keys = new HashSet<string>(type.Elements().Where(e => e.Name.LocalName == "Key")
              .SelectMany(k => k.Elements()).Select(r => (string)r.Attribute("Name")));
            foreach (XElement p in type.Elements().Where(e => e.Name.LocalName == "Property")) {
              Property prop = new Property();
              prop.Name = (string)p.Attribute("Name");
              prop.EdmType = (string)p.Attribute("Type");
              // Only the text "false", in any case, makes the item non-nullable. A missing
              // attribute keeps the CSDL default of nullable.
              prop.Nullable = !"false".Equals((string)p.Attribute("Nullable"), StringComparison.OrdinalIgnoreCase);
              prop.IsKey = keys.Contains(prop.Name);
              set.Properties.Add(prop);
            }
            foreach (XElement n in type.Elements().Where(e => e.Name.LocalName == "NavigationProperty")) {
              Navigation nav = new Navigation();
              nav.Name = (string)n.Attribute("Name");
              string navType = (string)n.Attribute("Type") ?? "";
              // For example, "Collection(NS.Order)" gives true and "NS.Customer" gives false.
              nav.IsCollection = navType.StartsWith("Collection(");
              // Path is compared exactly and case-sensitively to the navigation name. With no
              // matching binding, TargetSet stays null.
              XElement binding = es.Elements().FirstOrDefault(b => b.Name.LocalName == "NavigationPropertyBinding" && (string)b.Attribute("Path") == nav.Name);
              nav.TargetSet = binding == null ? null : (string)binding.Attribute("Target");
              set.Navigations.Add(nav);
            }
          }
          model.EntitySets.Add(set);
        }
        foreach (XElement imp in container.Elements().Where(e => e.Name.LocalName == "FunctionImport" || e.Name.LocalName == "ActionImport")) {
          Operation op = new Operation();
          op.Name = (string)imp.Attribute("Name");
          op.IsAction = imp.Name.LocalName == "ActionImport";
          string target = (string)imp.Attribute(op.IsAction ? "Action" : "Function");
          XElement def;
          if (target != null && operations.TryGetValue(target, out def)) {
            // ReturnType stays null for an operation with no ReturnType element, or when its
            // definition is not found.
            XElement ret = def.Elements().FirstOrDefault(e => e.Name.LocalName == "ReturnType");
            op.ReturnType = ret == null ? null : (string)ret.Attribute("Type");
            foreach (XElement p in def.Elements().Where(e => e.Name.LocalName == "Parameter")) {
              Property prop = new Property();
              prop.Name = (string)p.Attribute("Name");
              prop.EdmType = (string)p.Attribute("Type");
              prop.Nullable = !"false".Equals((string)p.Attribute("Nullable"), StringComparison.OrdinalIgnoreCase);
              op.Parameters.Add(prop);
            }
          }
          model.Operations.Add(op);
        }
      }
      return model;
    }

    /// <summary>CLR type of an Edm primitive type name.</summary>
    public static Type ClrType(string edmType) {
      switch (edmType) {
        case "Edm.Int16": return typeof(short);
        case "Edm.Int32": return typeof(int);
        case "Edm.Int64": return typeof(long);
        case "Edm.Byte": return typeof(byte);
        case "Edm.Boolean": return typeof(bool);
        case "Edm.Decimal": return typeof(decimal);
        case "Edm.Double": return typeof(double);
        case "Edm.Single": return typeof(float);
        case "Edm.Guid": return typeof(Guid);
        // The offset in Edm.DateTimeOffset is not carried by the mapped type.
        case "Edm.DateTimeOffset":
        case "Edm.DateTime":
        case "Edm.Date": return typeof(DateTime);
        case "Edm.TimeOfDay": return typeof(TimeSpan);
        case "Edm.Binary": return typeof(byte[]);
        // The match is exact and case-sensitive. Any other name, including collection, enum and
        // complex types, maps to string.
        default: return typeof(string);
      }
    }
  }
}
