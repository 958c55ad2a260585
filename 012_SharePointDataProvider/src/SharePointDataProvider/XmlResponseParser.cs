using System.Collections.Generic;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// Reads the rows of an XML response (a SOAP body): each element at the repeat path
    /// ("/Envelope/Body/.../Result", namespace prefixes ignored) gives one item. The path map
    /// names the values to take, by path under the repeat element ("...Result@ID" an attribute,
    /// "...Result/ErrorCode" a child's text) and the attribute they go to; without a map an item
    /// holds the element's text under "_" and each of its attributes under its own name.
    /// </summary>
    internal class XmlResponseParser
    {
        private readonly RequestContext context;
        private bool ignoreNamespaces = true;
        private ListTemplateMap paths;
        private string repeatPath;
        private string text;
        private readonly ItemList<ConnectionParameters> items = new ItemList<ConnectionParameters>();

        public XmlResponseParser(RequestContext context)
        {
            this.context = context;
        }

        /// <summary>Whether namespace prefixes are ignored in paths.</summary>
        public void w(bool value)
        {
            ignoreNamespaces = value;
        }

        /// <summary>Sets the path map and the repeat path.</summary>
        public void I(ListTemplateMap pathMap, string repeatElementPath, bool unused)
        {
            paths = pathMap;
            repeatPath = repeatElementPath;
        }

        /// <summary>Sets the XML text.</summary>
        public void O(string xml)
        {
            text = xml;
        }

        /// <summary>Sets the text, the map and the repeat path, and parses.</summary>
        public void T(string xml, ListTemplateMap pathMap, string repeatElementPath, bool unused)
        {
            O(xml);
            I(pathMap, repeatElementPath, unused);
            d();
        }

        /// <summary>The items parsed.</summary>
        public ItemList<ConnectionParameters> R()
        {
            return items;
        }

        /// <summary>Parses the text into items.</summary>
        public void d()
        {
            items.Clear();
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            XmlDocument document = new XmlDocument();
            document.LoadXml(text);
            string[] steps = repeatPath.Trim('/').Split('/');
            List<XmlElement> found = new List<XmlElement>();
            Collect(document.DocumentElement, steps, 0, found);
            foreach (XmlElement element in found)
            {
                ConnectionParameters item = new ConnectionParameters();
                if (paths == null)
                {
                    item.SetValue("_", element.InnerText);
                    foreach (XmlAttribute attribute in element.Attributes)
                    {
                        item.SetValue(NameOf(attribute), attribute.Value);
                    }
                }
                else
                {
                    foreach (KeyValuePair<string, object> entry in paths)
                    {
                        string value = ValueAt(element, entry.Key);
                        if (value != null)
                        {
                            item.SetValue((string)entry.Value, value);
                        }
                    }
                }
                items.Add(item);
            }
        }

        private string NameOf(XmlNode node)
        {
            return ignoreNamespaces ? node.LocalName : node.Name;
        }

        private void Collect(XmlElement element, string[] steps, int index, List<XmlElement> found)
        {
            if (element == null || NameOf(element) != steps[index])
            {
                return;
            }
            if (index == steps.Length - 1)
            {
                found.Add(element);
                return;
            }
            foreach (XmlNode child in element.ChildNodes)
            {
                Collect(child as XmlElement, steps, index + 1, found);
            }
        }

        /// <summary>The value of a mapped path under the repeat element.</summary>
        private string ValueAt(XmlElement element, string path)
        {
            string rest = path.StartsWith(repeatPath) ? path.Substring(repeatPath.Length) : path;
            string attribute = null;
            int at = rest.LastIndexOf('@');
            if (at >= 0)
            {
                attribute = rest.Substring(at + 1);
                rest = rest.Substring(0, at);
            }
            XmlElement node = element;
            foreach (string step in rest.Trim('/').Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                XmlElement next = null;
                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child is XmlElement && NameOf(child) == step)
                    {
                        next = (XmlElement)child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                node = next;
            }
            if (attribute == null)
            {
                return node.InnerText;
            }
            foreach (XmlAttribute candidate in node.Attributes)
            {
                if (NameOf(candidate) == attribute)
                {
                    return candidate.Value;
                }
            }
            return null;
        }
    }
}
