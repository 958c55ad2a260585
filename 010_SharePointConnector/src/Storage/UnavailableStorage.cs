using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// A store StorageFactory names whose service is not available here: it supports no operation and refuses
	/// each call with its own message. The stand-ins for the cloud stores derive from it.
	/// </summary>
	internal abstract class UnavailableStorage : IFileStore
	{
		private readonly string service;

		protected UnavailableStorage(string service)
		{
			this.service = service;
		}

		private RSBException Unavailable()
		{
			return new RSBException("storage", service + " is not available in this build.");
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
