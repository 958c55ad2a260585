namespace SharePointConnector
{
	/// <summary>
	/// XmlParserBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class XmlParserBase
	{
	}
}
