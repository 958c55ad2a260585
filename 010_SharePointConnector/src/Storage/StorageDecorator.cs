namespace SharePointConnector
{
	/// <summary>
	/// A store that hands each call to the store it decorates.
	/// </summary>
	internal class StorageDecorator : IFileStore
	{
		/// <summary>
		/// Every member forwards unchanged, so results, exceptions and null handling are those of
		/// the inner store.
		/// </summary>
		private readonly IFileStore inner;

		public StorageDecorator(IFileStore inner)
		{
			// There is no null check. A null inner store fails only at the first forwarded call,
			// with NullReferenceException.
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
