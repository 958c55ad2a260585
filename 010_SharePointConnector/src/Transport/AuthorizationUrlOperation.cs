using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// AuthorizationUrlOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class AuthorizationUrlOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("AuthorizationUrlOperation", "Not supported.");
		}
	}
}
