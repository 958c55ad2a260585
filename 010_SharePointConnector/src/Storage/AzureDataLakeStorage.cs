using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// Stand-in for the Azure Data Lake store StorageFactory names: it supports no operation and refuses
	/// each call with its own message.
	/// </summary>
	internal class AzureDataLakeStorage : UnavailableStorage
	{
		public AzureDataLakeStorage(ConnectionSettings settings, StorageArgs args)
			: base("Azure Data Lake")
		{
		}

		/// <summary>The operations the store supports: none.</summary>
		public static EntryKind[] X()
		{
			return new EntryKind[0];
		}
	}
}
