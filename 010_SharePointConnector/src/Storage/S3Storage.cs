using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// Stand-in for the Amazon S3 store StorageFactory names: it supports no operation and refuses
	/// each call with its own message.
	/// </summary>
	internal class S3Storage : UnavailableStorage
	{
		public S3Storage(ConnectionSettings settings, StorageArgs args)
			: base("Amazon S3")
		{
		}

		/// <summary>The operations the store supports: none.</summary>
		public static EntryKind[] s()
		{
			return new EntryKind[0];
		}
	}
}
