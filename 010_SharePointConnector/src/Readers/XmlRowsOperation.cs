using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// XmlRowsOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class XmlRowsOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("XmlRowsOperation", "Not supported.");
		}
	}
}
