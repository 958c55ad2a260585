/*
 * Pulls the value of the SAMLResponse input out of an HTML page. ExtractSaml resets the reader and
 * turns whitespace reporting and namespace awareness off. It then registers this object as the
 * handler and feeds it the HTML. ReadSamlInput records the value of an input element named
 * SAMLResponse; the other handler methods have empty bodies. An empty result after parsing throws
 * AzureConfigException.
 */
using System;
using RSSBus;

namespace SharePointConnector
{
    internal sealed class SamlHtmlExtractor : DocumentParserBase
    {
        /// <summary>
        /// Never cleared by ExtractSaml, so it keeps its value between calls on one instance;
        /// ExtractSamlFromHtml uses a fresh instance each time.
        /// </summary>
        private string samlResponse = "";
        private readonly XmlReaderWrapper reader = new XmlReaderWrapper();

        public string ExtractSaml(string html)
        {
            reader.Restart();
            reader.SetWhitespaceReporting(false);
            reader.SetNamespaceAware(false);
            reader.SetHandler(this);
            reader.SelectPath(html);
            if (StringUtil.IsNullOrEmpty(samlResponse))
                throw new AzureConfigException("No SAML found in the HTML server response!");
            return samlResponse;
        }
        public void ReadSamlInput(string namespaceUri, string localName, string qualifiedName, bool isEmpty)
        {
            if (localName.Equals("input"))
            {
                // Pairs are read by index from NamespacePrefix and ResultText up to
                // NamespaceCount. The first pass checks for name=SAMLResponse, ignoring case, and
                // the second takes the first pair called value. If several inputs match, the last
                // one wins.
                bool found = false;
                for (int i = 0; i < reader.NamespaceCount(); i++)
                {
                    if (StringUtil.EqualsIgnoreCase(reader.NamespacePrefix(i), "name") && StringUtil.EqualsIgnoreCase(reader.ResultText(i), "SAMLResponse"))
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    for (int j = 0; j < reader.NamespaceCount(); j++)
                    {
                        if (StringUtil.EqualsIgnoreCase(reader.NamespacePrefix(j), "value"))
                        {
                            samlResponse = reader.ResultText(j);
                            break;
                        }
                    }
                }
            }
        }
        
        public void OnDeclaration(string text) { }

        public void OnComment(string text) { }

        public void OnEvdeFen(string text) { }

        public void OnError(int code, string message) { }

        public void OnAttributes(string name, string[] values) { }

        public void OnEndElement(string name) { }

        public void OnText(string text) { }

        public void OnWhitespace(string text) { }

        public void OnAttribute(string name, string value) { }

        public void OnStartElement(string namespaceUri, string localName, string qualifiedName, bool isEmpty) { }

        public void OnProcessingInstruction(string target, string data) { }
    }
}
