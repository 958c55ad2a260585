using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// Stand-in for the SharePoint REST store StorageFactory names: it supports no operation and refuses
	/// each call with its own message.
	/// </summary>
	internal class SharePointRestStorage : UnavailableStorage
	{
		public SharePointRestStorage(ConnectionSettings settings, StorageArgs args)
			: base("SharePoint REST")
		{
		}

		/// <summary>The operations the store supports: none.</summary>
		public static EntryKind[] X()
		{
			return new EntryKind[0];
		}
	}
}
