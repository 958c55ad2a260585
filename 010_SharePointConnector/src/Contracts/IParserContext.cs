namespace SharePointConnector
{
	/// <summary>
	/// The JSON parser a secondary request reads its response with (SecondaryRequestOperation).
	/// </summary>
	internal class IParserContext : JsonItemParser
	{
		public void n(string arg0)
		{
			throw new System.NotImplementedException("IParserContext.n");
		}
		public IParserContext(RSSBus.RSBContext arg0)
			: base(arg0)
		{
		}
	}
}
