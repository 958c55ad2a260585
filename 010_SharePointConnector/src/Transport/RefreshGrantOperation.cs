using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// RefreshGrantOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class RefreshGrantOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("RefreshGrantOperation", "Not supported.");
		}
	}
}
