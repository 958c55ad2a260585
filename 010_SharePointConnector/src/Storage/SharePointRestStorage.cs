using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// Stand-in for the SharePoint REST store StorageFactory names: it supports no operation and refuses
	/// each call with its own message.
	/// </summary>
	internal class SharePointRestStorage : IFileStore
	{
		private readonly ConnectionSettings settings;

		private readonly StorageArgs args;

		public SharePointRestStorage(ConnectionSettings settings, StorageArgs args)
		{
			this.settings = settings;
			this.args = args;
		}

		/// <summary>The operations the store supports: none.</summary>
		public static EntryKind[] X()
		{
			return new EntryKind[0];
		}

		private static RSBException Unavailable()
		{
			return new RSBException("storage", "SharePoint REST is not available in this build.");
		}

		public void Download(RemoteFileInfo file)
		{
			throw Unavailable();
		}

		public FilteredItemList<RemoteFileInfo> ListItems(RemoteFileInfo folder)
		{
			throw Unavailable();
		}

		public void Flush()
		{
			throw Unavailable();
		}

		public bool DeleteItem(RemoteFileInfo file)
		{
			throw Unavailable();
		}

		public void CopyItem(RemoteFileInfo source, RemoteFileInfo target)
		{
			throw Unavailable();
		}

		public void MoveItem(RemoteFileInfo source, RemoteFileInfo target)
		{
			throw Unavailable();
		}

		public void UploadItem(RemoteFileInfo target, BodyStream stream)
		{
			throw Unavailable();
		}

		public void Close()
		{
			throw Unavailable();
		}
	}
}
