using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// Stand-in for the Azure Blob storage store StorageFactory names: it supports no operation and refuses
	/// each call with its own message.
	/// </summary>
	internal class AzureBlobStorage : UnavailableStorage
	{
		public AzureBlobStorage(ConnectionSettings settings, StorageArgs args)
			: base("Azure Blob storage")
		{
		}

		/// <summary>The operations the store supports: none.</summary>
		public static EntryKind[] D()
		{
			return new EntryKind[0];
		}
	}
}
