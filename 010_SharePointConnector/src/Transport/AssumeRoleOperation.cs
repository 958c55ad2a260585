using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// AssumeRoleOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class AssumeRoleOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("AssumeRoleOperation", "Not supported.");
		}
	}
}
