using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// DropboxRefreshOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class DropboxRefreshOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("DropboxRefreshOperation", "Not supported.");
		}
	}
}
