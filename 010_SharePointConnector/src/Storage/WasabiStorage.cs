using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// Stand-in for the Wasabi store StorageFactory names: it supports no operation and refuses
	/// each call with its own message.
	/// </summary>
	internal class WasabiStorage : UnavailableStorage
	{
		public WasabiStorage(ConnectionSettings settings, StorageArgs args)
			: base("Wasabi")
		{
		}

		/// <summary>The operations the store supports: none.</summary>
		public static EntryKind[] M()
		{
			return new EntryKind[0];
		}
	}
}
