namespace SharePointConnector
{
	/// <summary>
	/// XmlTransformer: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class XmlTransformer : GenericTransformer
	{
		public XmlTransformer(RSSBus.RSBContext arg0)
		{
		}
	}
}
