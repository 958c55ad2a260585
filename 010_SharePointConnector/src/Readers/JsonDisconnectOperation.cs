using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// JsonDisconnectOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class JsonDisconnectOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("JsonDisconnectOperation", "Not supported.");
		}
	}
}
