namespace SharePointConnector
{
	/// <summary>
	/// JsonTableWriterBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class JsonTableWriterBase : JsonItemParser
	{
		public JsonTableWriterBase(RSSBus.RSBContext arg0)
			: base(arg0)
		{
		}

		public void m()
		{
			throw new System.NotImplementedException("JsonTableWriterBase.m");
		}

	}
}
