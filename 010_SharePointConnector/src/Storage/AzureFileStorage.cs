using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// Stand-in for the Azure Files store StorageFactory names: it supports no operation and refuses
	/// each call with its own message.
	/// </summary>
	internal class AzureFileStorage : UnavailableStorage
	{
		public AzureFileStorage(ConnectionSettings settings, StorageArgs args)
			: base("Azure Files")
		{
		}

		/// <summary>The operations the store supports: none.</summary>
		public static EntryKind[] I()
		{
			return new EntryKind[0];
		}
	}
}
