using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// ListStatusOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ListStatusOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("ListStatusOperation", "Not supported.");
		}
	}
}
