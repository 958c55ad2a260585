namespace SharePointConnector
{
	/// <summary>
	/// A sink bound to a JSON reader (JsonItemParser.b): xH is handed the context each time a row
	/// is ready in its output item.
	/// </summary>
	internal interface IJsonOperation
	{
		void xH(RSSBus.RSBContext context);
	}
}
