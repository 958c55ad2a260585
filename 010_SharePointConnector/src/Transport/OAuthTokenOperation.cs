using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// OAuthTokenOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class OAuthTokenOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("OAuthTokenOperation", "Not supported.");
		}
	}
}
