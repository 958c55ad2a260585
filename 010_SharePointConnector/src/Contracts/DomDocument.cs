namespace SharePointConnector
{
	/// <summary>
	/// A loaded document (XML: XmlDocumentBase; JSON: JsonDocument) that the XML and JSON handle
	/// operations walk: whether it was loaded from a source, the current path and element name,
	/// and moving to a path.
	/// </summary>
	internal interface DomDocument
	{
		bool IsSource(string source);

		string CurrentPath();

		void SetPath(string path);

		string CurrentName();
	}
}
