using System.Xml;

namespace SalesforceConnector
{
    /// <summary>
    /// Walks an XML document by path: Rw("/a/b/[2]") moves to the second child of /a/b; element
    /// names match their local names, without prefixes. f() counts the children of the current
    /// element, b() is its name, L() its text, c() its path. Rh(file) reads a file and hands its
    /// elements to the listener.
    /// </summary>
    internal class XmlDocumentWriter
    {
        private XmlDocument document;
        private XmlElement current;
        private string currentPath = "";
        private IManifestListener listener;

        public void RJ(string xml)
        {
            document = new XmlDocument();
            document.LoadXml(xml);
            current = document.DocumentElement;
            currentPath = "/" + current.LocalName;
        }

        public void R(IManifestListener manifestListener) { listener = manifestListener; }

        /// <summary>Reader options (whitespace, validation); the reader keeps its defaults.</summary>
        public void x(bool value) { }

        public void b(bool value) { }

        /// <summary>Reads the file, handing every element and text to the listener.</summary>
        public void Rh(string fileName)
        {
            using (XmlReader reader = XmlReader.Create(fileName))
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        bool empty = reader.IsEmptyElement;
                        listener.AppendElementStart(reader.NamespaceURI, reader.LocalName, reader.Name, empty);
                        if (empty) listener.CompleteTypeEntry(reader.NamespaceURI, reader.LocalName, reader.Name, true);
                    }
                    else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
                    {
                        listener.AppendText(reader.Value);
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        listener.CompleteTypeEntry(reader.NamespaceURI, reader.LocalName, reader.Name, false);
                    }
                }
            }
        }

        /// <summary>Moves to the element at the path; false (and no move) when there is none.</summary>
        public bool Rw(string path)
        {
            XmlElement node = Find(path);
            if (node == null) return false;
            current = node;
            currentPath = path;
            return true;
        }

        public XmlElement Find(string path)
        {
            if (document == null) return null;
            string[] steps = path.Trim('/').Split('/');
            XmlElement node = document.DocumentElement;
            if (steps.Length == 0 || LocalName(steps[0]) != node.LocalName) return null;
            for (int i = 1; i < steps.Length && node != null; i++)
            {
                string step = steps[i];
                if (step.StartsWith("[") && step.EndsWith("]"))
                {
                    node = ChildAt(node, int.Parse(step.Substring(1, step.Length - 2)) - 1);
                }
                else
                {
                    node = Child(node, LocalName(step));
                }
            }
            return node;
        }

        /// <summary>The path of the current element.</summary>
        public string c() { return currentPath; }

        /// <summary>The number of child elements of the current element.</summary>
        public int f()
        {
            int count = 0;
            foreach (XmlNode child in current.ChildNodes) if (child is XmlElement) count++;
            return count;
        }

        /// <summary>The local name of the current element.</summary>
        public string b() { return current.LocalName; }

        /// <summary>The text of the current element.</summary>
        public string L() { return current.InnerText; }

        private static string LocalName(string step)
        {
            int colon = step.IndexOf(':');
            return colon < 0 ? step : step.Substring(colon + 1);
        }

        private static XmlElement Child(XmlElement node, string name)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child is XmlElement && child.LocalName == name) return (XmlElement)child;
            }
            return null;
        }

        private static XmlElement ChildAt(XmlElement node, int index)
        {
            int count = 0;
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child is XmlElement)
                {
                    if (count == index) return (XmlElement)child;
                    count++;
                }
            }
            return null;
        }
    }
}
