namespace SharePointConnector
{
	/// <summary>
	/// JsonTransformer: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class JsonTransformer : GenericTransformer
	{
		public JsonTransformer(RSSBus.RSBContext arg0)
		{
		}
	}
}
