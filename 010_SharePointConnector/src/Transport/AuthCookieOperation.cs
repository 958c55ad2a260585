using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// AuthCookieOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class AuthCookieOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("AuthCookieOperation", "Not supported.");
		}
	}
}
