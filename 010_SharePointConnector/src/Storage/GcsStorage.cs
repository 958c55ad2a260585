using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// Stand-in for the Google Cloud Storage store StorageFactory names: it supports no operation and refuses
	/// each call with its own message.
	/// </summary>
	internal class GcsStorage : UnavailableStorage
	{
		public GcsStorage(ConnectionSettings settings, StorageArgs args)
			: base("Google Cloud Storage")
		{
		}

		/// <summary>The operations the store supports: none.</summary>
		public static EntryKind[] w()
		{
			return new EntryKind[0];
		}
	}
}
