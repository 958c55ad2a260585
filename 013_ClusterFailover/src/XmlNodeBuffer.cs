using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text;

namespace Cluster.Failover {
  /// <summary>
  /// One XML node built from path/value pairs: "/LineItem/Quantity" = "2" gives
  /// &lt;LineItem&gt;&lt;Quantity&gt;2&lt;/Quantity&gt;&lt;/LineItem&gt;. Pairs that share leading
  /// elements share those elements.
  /// </summary>
  internal sealed class XmlNodeBuffer {
    private readonly List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
    private bool keepEmpty;

    /// <summary>Whether values that are empty are written as empty elements.</summary>
    public void SetKeepEmptyValues(bool keepEmptyValues) {
      keepEmpty = keepEmptyValues;
    }

    /// <summary>Adds a value at a path.</summary>
    public void Add(string path, string value) {
      pairs.Add(new KeyValuePair<string, string>(path, value));
    }

    public override string ToString() {
      XmlTree root = new XmlTree(null);
      foreach (KeyValuePair<string, string> pair in pairs) {
        if (string.IsNullOrEmpty(pair.Value) && !keepEmpty)
          continue;
        XmlTree node = root;
        foreach (string name in pair.Key.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
          node = node.Child(name);
        node.Value = pair.Value;
      }
      StringBuilder text = new StringBuilder();
      root.Write(text);
      return text.ToString();
    }

    /// <summary>An element of the tree being built: its children in order, or its text.</summary>
    internal sealed class XmlTree {
      private readonly string name;
      private readonly List<XmlTree> children = new List<XmlTree>();
      internal string Value;

      internal XmlTree(string name) {
        this.name = name;
      }

      internal XmlTree Child(string childName) {
        // "LineItem[1]" is the second LineItem element (made up to it when missing); a name with
        // no index is the first.
        int index = 0;
        int open = childName.IndexOf('[');
        if (open > 0 && childName.EndsWith("]")) {
          index = int.Parse(childName.Substring(open + 1, childName.Length - open - 2), CultureInfo.InvariantCulture);
          childName = childName.Substring(0, open);
        }
        foreach (XmlTree child in children) {
          if (child.name == childName && index-- == 0)
            return child;
        }
        XmlTree created = null;
        for (; index >= 0; index--) {
          created = new XmlTree(childName);
          children.Add(created);
        }
        return created;
      }

      internal void Write(StringBuilder text) {
        if (name != null)
          text.Append('<').Append(name).Append('>');
        if (children.Count == 0 && Value != null)
          text.Append(SecurityElement.Escape(Value));
        foreach (XmlTree child in children)
          child.Write(text);
        if (name != null)
          text.Append("</").Append(name).Append('>');
      }
    }
  }
}
