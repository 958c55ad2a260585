using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// Stand-in for the object storage store StorageFactory names: it supports no operation and refuses
	/// each call with its own message.
	/// </summary>
	internal class OsStorage : UnavailableStorage
	{
		public OsStorage(ConnectionSettings settings, StorageArgs args)
			: base("object storage")
		{
		}

		/// <summary>The operations the store supports: none.</summary>
		public static EntryKind[] X()
		{
			return new EntryKind[0];
		}
	}
}
