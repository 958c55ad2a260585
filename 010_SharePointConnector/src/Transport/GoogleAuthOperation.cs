using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// GoogleAuthOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class GoogleAuthOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("GoogleAuthOperation", "Not supported.");
		}
	}
}
