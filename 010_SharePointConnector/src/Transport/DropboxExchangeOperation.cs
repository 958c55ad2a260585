using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// DropboxExchangeOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class DropboxExchangeOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("DropboxExchangeOperation", "Not supported.");
		}
	}
}
