using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// IbmOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class IbmOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("IbmOperation", "Not supported.");
		}
	}
}
