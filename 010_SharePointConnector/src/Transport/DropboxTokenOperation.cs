using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// DropboxTokenOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class DropboxTokenOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("DropboxTokenOperation", "Not supported.");
		}
	}
}
