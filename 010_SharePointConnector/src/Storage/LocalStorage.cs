using System.IO;
using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// The store of local files and plain HTTP(S) addresses that StorageFactory names. Download reads
	/// the file, or sends the request through HttpExecution, into the StorageArgs; the other
	/// operations are refused with the store's own message.
	/// </summary>
	internal class LocalStorage : IFileStore
	{
		private readonly ConnectionSettings settings;

		private readonly StorageArgs args;

		private HttpExecution execution;

		public LocalStorage(ConnectionSettings settings, StorageArgs args)
		{
			this.settings = settings;
			this.args = args;
		}

		/// <summary>The kinds the store reads: local files and HTTP(S).</summary>
		public static EntryKind[] e()
		{
			return new EntryKind[] { EntryKind.Local, EntryKind.Http, EntryKind.Https };
		}

		private static RSBException Unavailable()
		{
			return new RSBException("storage", "This operation is not available for local files and HTTP addresses.");
		}

		public void Download(RemoteFileInfo file)
		{
			EntryKind kind = settings.GetStorageType();
			if (kind == EntryKind.Http || kind == EntryKind.Https)
			{
				HttpRequestConfig config = new HttpRequestConfig(settings.GetItem());
				// The request parameters of the item (paramname#/paramvalue#, such as the pager's
				// offset and page size) join the address's query.
				string url = file.g();
				for (int i = 0; i < settings.GetAttributeCount("paramname"); i++)
				{
					url += (url.Contains("?") ? "&" : "?") + System.Uri.EscapeDataString(settings.GetAttributeWithDefault("paramname", i)) + "=" + System.Uri.EscapeDataString(settings.GetAttributeWithDefault("paramvalue", i) ?? "");
				}
				config.SetUrl(url);
				execution = new HttpExecution(config);
				execution.t(args);
				string data = settings.GetAttribute("data");
				if (!StringUtil.IsNullOrEmpty(data))
				{
					execution.v(data);
				}
				execution.t();
				return;
			}
			args.Deliver(File.ReadAllBytes(file.g()));
		}

		public FilteredItemList<RemoteFileInfo> ListItems(RemoteFileInfo folder)
		{
			throw Unavailable();
		}

		public void Flush()
		{
			args.U();
			if (execution != null)
			{
				execution.U();
			}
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
			if (execution != null)
			{
				execution.L();
			}
		}
	}
}
