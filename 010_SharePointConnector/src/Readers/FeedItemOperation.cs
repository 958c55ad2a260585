using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// FeedItemOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class FeedItemOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("FeedItemOperation", "Not supported.");
		}
	}
}
