using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// XmlTableOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class XmlTableOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("XmlTableOperation", "Not supported.");
		}
	}
}
