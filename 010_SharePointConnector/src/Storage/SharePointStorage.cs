using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// Stand-in for the SharePoint document libraries store StorageFactory names: it supports no operation and refuses
	/// each call with its own message.
	/// </summary>
	internal class SharePointStorage : UnavailableStorage
	{
		public SharePointStorage(ConnectionSettings settings, StorageArgs args)
			: base("SharePoint document libraries")
		{
		}

		/// <summary>The operations the store supports: none.</summary>
		public static EntryKind[] q()
		{
			return new EntryKind[0];
		}
	}
}
