using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// SpRestOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class SpRestOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("SpRestOperation", "Not supported.");
		}
	}
}
