using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// ListDirectoryOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ListDirectoryOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("ListDirectoryOperation", "Not supported.");
		}
		public ListDirectoryOperation(object arg0)
		{
		}
	}
}
