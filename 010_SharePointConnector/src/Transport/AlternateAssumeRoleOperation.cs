using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// AlternateAssumeRoleOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class AlternateAssumeRoleOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("AlternateAssumeRoleOperation", "Not supported.");
		}
	}
}
