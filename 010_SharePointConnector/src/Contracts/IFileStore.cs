namespace SharePointConnector
{
	/// <summary>
	/// A store of files the URI setting can name (local, HTTP, the cloud stores): read a file into
	/// the store's StorageArgs sink, list a folder, delete, copy, move, upload, and stop or end the
	/// session. The providers and their decorators implement it under these names.
	/// </summary>
	internal interface IFileStore
	{
		/// <summary>Reads the file, handing its content to the store's StorageArgs.</summary>
		void Download(RemoteFileInfo file);

		/// <summary>The entries of the folder.</summary>
		FilteredItemList<RemoteFileInfo> ListItems(RemoteFileInfo folder);

		/// <summary>Stops a transfer or listing under way.</summary>
		void Flush();

		bool DeleteItem(RemoteFileInfo file);

		void CopyItem(RemoteFileInfo source, RemoteFileInfo target);

		void MoveItem(RemoteFileInfo source, RemoteFileInfo target);

		void UploadItem(RemoteFileInfo target, BodyStream stream);

		/// <summary>Ends the session.</summary>
		void Close();
	}
}
