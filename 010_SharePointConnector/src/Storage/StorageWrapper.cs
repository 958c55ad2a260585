namespace SharePointConnector
{
	/// <summary>
	/// The outer layer StorageFactory puts around each provider: the provider under the connection's settings.
	/// </summary>
	internal class StorageWrapper : IFileStore
	{
		private readonly IFileStore inner;

		private readonly ConnectionSettings settings;

		public StorageWrapper(IFileStore inner, ConnectionSettings settings)
		{
			this.inner = inner;
			this.settings = settings;
		}

		public void Download(RemoteFileInfo file)
		{
			inner.Download(file);
		}

		public FilteredItemList<RemoteFileInfo> ListItems(RemoteFileInfo folder)
		{
			return inner.ListItems(folder);
		}

		public void Flush()
		{
			inner.Flush();
		}

		public bool DeleteItem(RemoteFileInfo file)
		{
			return inner.DeleteItem(file);
		}

		public void CopyItem(RemoteFileInfo source, RemoteFileInfo target)
		{
			inner.CopyItem(source, target);
		}

		public void MoveItem(RemoteFileInfo source, RemoteFileInfo target)
		{
			inner.MoveItem(source, target);
		}

		public void UploadItem(RemoteFileInfo target, BodyStream stream)
		{
			inner.UploadItem(target, stream);
		}

		public void Close()
		{
			inner.Close();
		}
	}
}
