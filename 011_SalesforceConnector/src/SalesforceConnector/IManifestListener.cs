namespace SalesforceConnector
{
    /// <summary>
    /// Receives the elements and text of an XML file as XmlDocumentWriter reads it.
    /// </summary>
    internal interface IManifestListener
    {
        void AppendElementStart(string namespaceUri, string elementName, string qualifiedName, bool isEmpty);

        void AppendText(string text);

        void CompleteTypeEntry(string namespaceUri, string elementName, string qualifiedName, bool isEmpty);
    }
}
