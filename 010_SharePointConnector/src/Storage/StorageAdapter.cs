namespace SharePointConnector
{
	/// <summary>
	/// The layer StorageFactory puts around the providers that emulate copy or list recursively.
	/// </summary>
	internal class StorageAdapter : IFileStore
	{
		private readonly IFileStore inner;

		public StorageAdapter(IFileStore inner)
		{
			this.inner = inner;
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
