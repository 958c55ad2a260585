using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// JsonCreateSchemaOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class JsonCreateSchemaOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			throw new RSBException("JsonCreateSchemaOperation", "Not supported.");
		}
	}
}
