using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// SpRestRefreshOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class SpRestRefreshOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("SpRestRefreshOperation", "Not supported.");
		}
	}
}
