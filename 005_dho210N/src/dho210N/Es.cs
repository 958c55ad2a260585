using System.Collections.Generic;
using System.Xml;
using Newtonsoft.Json.Linq;

namespace dho210N {
  /// <summary>
  /// Reads an aggregate input (a procedure's list-valued parameter) into rows. XML gives one row
  /// per top element, with one attribute per child element (the name lower-cased; the inner XML
  /// where the child holds elements of its own, else its text); a JSON array gives one row per
  /// object.
  /// </summary>
  internal class Es {
    public static HubSpotScriptItem[] a(object schema, string aggregate, string rootPath, string rowPath, bool strict, bool lowerNames) {
      List<HubSpotScriptItem> rows = new List<HubSpotScriptItem>();
      string text = (aggregate ?? "").Trim();
      if (text.Length == 0)
        return rows.ToArray();
      if (text.StartsWith("[")) {
        foreach (JToken element in JArray.Parse(text)) {
          HubSpotScriptItem row = new HubSpotScriptItem();
          foreach (JProperty p in ((JObject)element).Properties())
            row.SetAttr(lowerNames ? p.Name.ToLowerInvariant() : p.Name, p.Value is JValue ? (string)p.Value : p.Value.ToString(Newtonsoft.Json.Formatting.None));
          rows.Add(row);
        }
        return rows.ToArray();
      }
      XmlDocument document = new XmlDocument();
      document.LoadXml("<aggregate>" + text + "</aggregate>");
      foreach (XmlNode element in document.DocumentElement.ChildNodes) {
        if (element.NodeType != XmlNodeType.Element)
          continue;
        HubSpotScriptItem row = new HubSpotScriptItem();
        foreach (XmlNode child in element.ChildNodes) {
          if (child.NodeType != XmlNodeType.Element)
            continue;
          bool nested = false;
          foreach (XmlNode inner in child.ChildNodes)
            nested |= inner.NodeType == XmlNodeType.Element;
          row.SetAttr(lowerNames ? child.Name.ToLowerInvariant() : child.Name, nested ? child.InnerXml : child.InnerText);
        }
        rows.Add(row);
      }
      return rows.ToArray();
    }
  }
}
