/*
 * Serves files and folders of an Azure Data Lake Storage Gen1 account for the connector's file and
 * directory store interfaces, using its WebHDFS REST endpoint. Downloads go through the shared
 * DataLakeRequestSender with the StorageArgs as content target, and listings go through
 * AdlGen1ListingCallback. Deletes use a ListStatusOperation feed call, uploads use
 * AdlGen1ChunkedUploader, and copy and move always throw. Flush and Close act on the args and on
 * the sender's last request, so they belong after the transfer they finish.
 */
using RSSBus;
using System;
using System.IO;

namespace SharePointConnector
{
	// ADLS Gen1 default storage implementation
	// This storage provider shows usage of the file system layer.
	sealed class AdlGen1StorageProvider : IFileStore, IDirectoryStore
	{
		private readonly ConnectionSettings settings;
		private readonly StorageArgs args;
        /// <summary>
        /// One sender is kept for the provider's lifetime so that Flush and Close can reach the
        /// request that Download started.
        /// </summary>
        private readonly DataLakeRequestSender sender;

		internal AdlGen1StorageProvider(ConnectionSettings settings, StorageArgs args)
		{
			this.settings = settings;
			if (settings != null)
			{
				// Passes the message and exception paths of a WebHDFS RemoteException body to
				// StringUtil.wv; this step is skipped when settings is null.
				StringUtil.wv(settings.GetItem(), new string[]
				{
									"/json/RemoteException/message"
				}, new string[]
				{
									"/json/RemoteException/exception"
				});
			}
			this.args = args;
            this.sender = new DataLakeRequestSender();
		}

        /// <summary>
        ///     Open the object at the given location.
        /// </summary>
        public void Download(RemoteFileInfo path)
        {
            string account = settings.GetAttribute("account");
            ListRequestBuilder builder = new ListRequestBuilder();
            builder.r(settings.GetContext(), RestCallOptions.CallMode.Default);
            builder.D(StringUtil.JZ("https://{0}.azuredatalakestore.net/webhdfs/v1", account));
            builder.l(path.g());
            builder.y(new string[0], new string[0]);
            // The builder's result is the request URL, and args is handed to the sender as the
            // ContentSource for this GET.
            this.sender.UploadStream(settings.GetItem(), this.args, builder.s(), account, "GET", null);
        }

		/// <summary>
		///     List folders and files at given directory
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public FilteredItemList<RemoteFileInfo> ListItems(RemoteFileInfo path)
		{
            AdlGen1ListingCallback fileStatus = new AdlGen1ListingCallback();
			// Each call builds a new callback object, because that object keeps the base path and
			// result list of one listing in its fields.
			FilteredItemList<RemoteFileInfo> results = fileStatus.ListDirectory(this.settings, path.g());
			return results;
		}

		/// <summary>
		///     Flush data to storage. Called when write channel is being flushed.
		/// </summary>
		public void Flush()
		{
			if (this.args != null)
			{
				this.args.U();
			}
		    this.sender.CompleteSession();
        }

		/// <summary>
		///     Delete given object in the storage.
		/// </summary>
		/// <returns>true if successfully deleted, false otherwise.</returns>
		public bool DeleteItem(RemoteFileInfo path)
		{
			try
			{
				RSSBus.RSBItem item = this.settings.GetItem();
				item.SetAttr("Path", path.g());
				item.SetAttr("baseurl", StringUtil.JZ("https://{0}.azuredatalakestore.net/webhdfs/v1", this.settings.GetAttribute("account")));
				item.SetAttr("Recursive", "true");
				RSSBus.RSBItem[] items = this.settings.GetContext().GetFeed(new ListStatusOperation(), item);
				// Success is reported only when the feed returns at least one item whose Success
				// attribute reads as true; a null or empty result gives false.
				return items != null && items.Length > 0 && StringUtil.ToBool(items[0].GetAttr("Success"), false);
			}
			catch (Exception ex)
			{
				// Any exception is logged and turned into a false result instead of propagating.
				ConnectionStringParser.LogError(this.settings.GetLogger(), ex);
			}
			return false;
		}

		/// <summary>
		///     Copy object at srcPath to the dstPath. Not supported by this storage.
		/// </summary>
		public void CopyItem(RemoteFileInfo srcPath, RemoteFileInfo dstPath)
		{
			throw new AzureConfigException("The 'COPY' operation is not supported for this storage.");
		}

		/// <summary>
		///     Move object at srcPath to the dstPath. Not supported by this storage.
		/// </summary>
		public void MoveItem(RemoteFileInfo srcPath, RemoteFileInfo dstPath)
		{
			throw new AzureConfigException("The 'MOVE' operation is not supported for this storage.");
		}

		/// <summary>
		///     Upload object at given location
		/// </summary>
		public void UploadItem(RemoteFileInfo path, BodyStream copyStream)
		{
			new AdlGen1ChunkedUploader(settings).UploadChunks(path.g(), copyStream);
		}

		public void Close()
		{
			if (this.args != null)
			{
				this.args.J();
			}
            this.sender.CloseSession();
        }

		#region Schema Helper Methods

		public static EntryKind[] GetFeatures()
		{
			return new EntryKind[]
			{
								EntryKind.HiveHDFSFile
			};
		}
		#endregion
	}

	/// <summary>
	/// Turns each FileStatus entry of a WebHDFS listing into a RemoteFileInfo through FireItem. Its
	/// fields hold per-call state, so one instance serves one listing at a time.
	/// </summary>
	class AdlGen1ListingCallback : RSSBus.RSBCallback
    {
        #region Private members
        private FilteredItemList<RemoteFileInfo> results;
        private string basePath;
        #endregion

        #region Public methods

        public FilteredItemList<RemoteFileInfo> ListDirectory(ConnectionSettings settings, string path)
        {
            basePath = path;
            results = ConnectionStringParser.BuildFileFilter(settings);
            RSSBus.RSBItem item = settings.GetItem();
            item.SetAttr("baseurl", StringUtil.JZ("https://{0}.azuredatalakestore.net/webhdfs/v1", item.GetAttr("account")));
            // An empty path is requested as the root '/'. The trailing slash is added to basePath
            // only after this, so it shapes result keys but not the request; e.g. 'logs' is
            // requested as 'logs', and entry 'a.txt' becomes key 'logs/a.txt'.
            item.SetAttr("Path", basePath.Length == 0 ? "/" : basePath);
            item.SetAttr("repeatelementxpath", "/json/FileStatuses/FileStatus");
            if (!StringUtil.IsNullOrEmpty(basePath) && !basePath.EndsWith("/"))
            {
                basePath += "/";
            }
            // The context is given this object as its callback; FireItem fills results, which is
            // returned once Call finishes.
            settings.GetContext().Call(new ListDirectoryOperation(RestCallOptions.CallMode.ADLGen1FileSystem), item, this);
            return results;
        }

        #endregion

        #region RSSBus.RSBCallback overrides

        public void FireItem(RSSBus.RSBItem item)
        {
            string key = item.GetAttr("pathSuffix");
            bool isFile = StringUtil.EqualsIgnoreCase(item.GetAttr("type"), "FILE");
            // When LISTSTATUS targets a file, WebHDFS returns one FILE status with an empty
            // pathSuffix; skipping it keeps a file path from listing itself.
            bool isEmpty = isFile && StringUtil.IsNullOrEmpty(key);
            if (!isEmpty)
            {
                // The modification time uses -1 as the fallback passed to StringUtil.PX.
                results.Add(new RemoteFileInfo(EntryKind.HiveHDFSFile, basePath + key, key, isFile, StringUtil.PX(item.GetAttr("modificationtime"), -1L)));
            }
        }

        #endregion
    }
} 
