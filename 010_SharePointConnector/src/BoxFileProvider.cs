/*
 * Lists, downloads and deletes Box entries through the Box REST API, and adds two wrappers that
 * can sit around any IFileStore. BoxFileProvider turns a slash-separated g() into a Box Id by
 * walking folder listings from root Id "0". Each request gets its own HttpExecution, and paged
 * JSON is parsed through EntryCollector, which turns each file or folder entry into a
 * RemoteFileInfo tagged with its Id. CopyEmulatingProvider passes every call to its inner store
 * except CopyItem, which downloads into a temporary file and uploads that file.
 * RecursiveListingProvider passes every call through except deletes where e() holds, which empty
 * the folder first.
 */
using System;
using System.IO;
using System.Collections.Generic;
using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// Drive for Box.com
	/// </summary>
	internal sealed class BoxFileProvider: IFileStore, IDirectoryStore
	{
		/// <summary>
		/// Supplies the bearer token, logger, parser context and include/exclude filters used by
		/// every request.
		/// </summary>
		readonly ConnectionSettings settings;
		/// <summary>
		/// Given to SendTo as the target in Download; Flush and Close call its U and J.
		/// </summary>
		readonly StorageArgs args;
		/// <summary>
		/// Replaced by each Execute call, so Flush and Close only reach the execution of the latest
		/// request, which Execute has already passed to L.
		/// </summary>
		HttpExecution execution;

		internal BoxFileProvider(ConnectionSettings settings, StorageArgs args)
		{
			this.settings = settings;
			this.args = args;
		}

		public static EntryKind[] GetSupportedOperations()
		{
			EntryKind[] kinds = new EntryKind[] { EntryKind.Box };

			return kinds;
		}

		/// <summary>
		/// Resolve returns null for a g() that cannot be found, and then nothing is sent. A request
		/// is made only when X() holds on the resolved entry, with args as the target.
		/// </summary>
		public void Download(RemoteFileInfo file)
		{
			file = this.Resolve(file);

			if (file != null && file.X())
			{
				this.SendTo("https://api.box.com/2.0/files/" + file.t("Id") + "/content", args, "GET");
			}
		}

		/// <summary>
		/// The collector gets the resolved g() as its parent, so a folder "docs" resolved to
		/// "docs/" yields entry paths such as "docs/a.txt". For the root, g() stays "" and entries
		/// keep bare names. fetchAll true follows every page. An unresolved folder, or one where
		/// e() is false, gets a fresh list from BuildFileFilter.
		/// </summary>
		public FilteredItemList<RemoteFileInfo> ListItems(RemoteFileInfo folder)
		{
			folder = this.Resolve(folder);

			if (folder != null && folder.e())
			{
				BoxFileProvider.EntryCollector collector = new BoxFileProvider.EntryCollector(folder.g(), this.settings);

				this.ListFolder(folder.t("Id"), null, collector, true);

				return collector.GetEntries();
			}
			else
			{
				return ConnectionStringParser.BuildFileFilter(this.settings);
			}
		}

		public void Flush()
		{
			if (args != null)
				args.U();
			if (execution != null)
				execution.U();
		}

		/// <summary>
		/// The endpoint segment is "files" when X() holds and "folders" otherwise. An RSBException
		/// from resolving or sending is logged and reported as false; other exceptions propagate.
		/// False is also returned when Resolve finds nothing.
		/// </summary>
		public bool DeleteItem(RemoteFileInfo file)
		{
			try
			{
				file = this.Resolve(file);

				if (file != null)
				{
					this.Send("https://api.box.com/2.0/" + (file.X() ? "files" : "folders") + "/" + file.t("Id"), "DELETE");
					return true;
				}
			}
			catch(RSBException ex) {
				ConnectionStringParser.LogError(this.settings.GetLogger(), ex);
			}

			return false;
		}

		/// <summary>
		/// Copy, move and upload are not offered by this store, so each of them throws
		/// AzureConfigException.
		/// </summary>
		public void CopyItem(RemoteFileInfo source, RemoteFileInfo target)
		{
			throw new AzureConfigException("The 'COPY' operation is not supported for this storage.");
		}

		public void MoveItem(RemoteFileInfo source, RemoteFileInfo target)
		{
			throw new AzureConfigException("The 'MOVE' operation is not supported for this storage.");
		}

		public void UploadItem(RemoteFileInfo target, BodyStream stream)
		{
			throw new AzureConfigException("The 'UPLOAD' operation is not supported for this storage.");
		}

		public void Close()
		{
			if (args != null)
				args.J();
			if (execution != null)
				execution.L();
		}

		/// <summary>
		/// Requests a folder's children with marker paging, asking only for the fields OnEntry
		/// reads, and feeds the entries under /json/entries to operation. With fetchAll false it
		/// reads one page and returns that page's marker so the caller can continue. With fetchAll
		/// true it loops until the marker comes back empty and returns that empty marker.
		/// </summary>
		private string ListFolder(string folderId, string marker, IJsonOperation operation, bool fetchAll)
		{
			StringList<NameValuePair> query;
			string url;

        	do {
        		// The query is rebuilt on each pass so only the newest marker is sent.
        		query = new StringList<NameValuePair>();
				query.Add(new NameValuePair("usemarker", "true"));
				query.Add(new NameValuePair("fields", "id,name,type,created_at,modified_at"));
				if (!StringUtil.IsNullOrEmpty(marker)) {
					query.Add(new NameValuePair("marker", marker));
				}

				url = "https://api.box.com/2.0/folders/" + folderId + "/items" + TableLookup.UQ(query);

				marker = this.Execute(url, "/json/entries", operation, null, "GET");
			} while ((fetchAll && !StringUtil.IsNullOrEmpty(marker)));

			return marker;
		}

		/// <summary>
		/// Produces an entry that carries an Id. An empty g() maps straight to root Id "0" and is
		/// returned without a trailing slash. Otherwise, if Id is missing, each segment is looked
		/// up in turn. For example, "a/b.txt" lists folder "0" until a case-insensitive match for
		/// "a" supplies its Id, then lists that folder for "b.txt". If a segment is missing, the
		/// result is null.
		/// </summary>
		private RemoteFileInfo Resolve(RemoteFileInfo file)
		{
			if (StringUtil.IsNullOrEmpty(file.g())) {
				file = new RemoteFileInfo(EntryKind.Box, "", "", false);
				file.y("Id", "0");

				return file;
			}

			if (StringUtil.IsNullOrEmpty(file.t("Id"))) {
				int idx = 0;
				string[] names = StringUtil.wU(file.g(), true, "/");
				string id = "0";
				string marker;
				RemoteFileInfo found;

				do {
					marker = null;
					found = null;

					do {
						// A fresh collector per page, so the scan only ever looks at the entries
						// of the current page.
						BoxFileProvider.EntryCollector collector = new BoxFileProvider.EntryCollector(null, this.settings);

						marker = ListFolder(id, marker, collector, false);

						foreach (RemoteFileInfo entry in collector.GetEntries())
						{							
							if (StringUtil.EqualsIgnoreCase(entry.I(), names[idx])) {
								id = entry.t("Id");

								found = entry;
								break;
							}
						}
					} while (!StringUtil.IsNullOrEmpty(marker) && found == null);

					idx++;
				} while (idx < names.Length && found != null);

				// The collector used a null parent, so the match carries only its bare name; it is
				// given the full requested g() instead.
				if (found != null) {
					found.D(file.g());
				}
				file = found;
			}

			// Every resolved non-root result is given a trailing slash, file entries included, for
			// example "a/b.txt" becomes "a/b.txt/".
			if (file != null) {
				string path = file.g();
				path = path.EndsWith("/") ? path : path + @"/";
				file.D(path);
			}

			return file;
		}

		private string Send(string url, string method)
		{
			string s = SendTo(url, null, method);

			return s;
		}

		private string SendTo(string url, StorageArgs target, string method)
		{
			string s = Execute(url, null, null, target, method);

			return s;
		}
		
		/// <summary>
		/// Builds a new bearer-token request that accepts JSON, with the error code and message
		/// paths passed to the retry rules. With an operation, the response is sent as GET whatever
		/// method says, the entries at writePath go to operation, and parser.v() is returned, which
		/// ListFolder uses as the next marker. Without one, the execution runs with method and null
		/// is returned.
		/// </summary>
		private string Execute(string url, string writePath, IJsonOperation operation, StorageArgs target, string method)
		{
			HttpRequestConfig halRequest = new HttpRequestConfig(settings.GetItem());
			halRequest.SetUrl(url);
			halRequest.SetAuthentication("Bearer " + settings.GetAttribute("token"));
			halRequest.SetAccept("application/json");

			StringMap<string, string[]> ErrorPathMappings = new StringMap<string, string[]>();
			ErrorPathMappings.Wu("errorcodepath", new[] { "/json/code" });
			ErrorPathMappings.Wu("errormessagepath", new[] { "/json/message" });
			halRequest.ApplyRetryRulesFromMap(ErrorPathMappings);

			execution = new HttpExecution(halRequest);
			try
			{
				// When a target is given, it is attached before anything is sent, which is how
				// Download routes the content into args.
				if (target != null) {
					execution.t(target);
				}

				if (operation != null) {
					string stringFromInput = new HttpCommandRunner().Send(execution, "GET");

					JsonItemParser parser = new JsonItemParser(settings.GetContext());
					parser.F("/json/next_marker");
					parser.q(false);
					parser.M(writePath);
					parser.b(operation);

					parser.D(stringFromInput);
					var result = parser.v();
					return result;
				}

				execution.U(method);
				return null;
			}
			finally
			{
				// Runs even when sending or parsing fails, so each execution is released before
				// the next request replaces it.
				execution.L();
			}
		}
		/// <summary>
		/// Accumulates one RemoteFileInfo per file or folder entry that the JSON parser reports.
		/// </summary>
		sealed class EntryCollector : IJsonOperation
		{
			private readonly string parentPath;
			private FilteredItemList<RemoteFileInfo> entries;

			public EntryCollector(string parent, ConnectionSettings settings)
			{
				// A null parent becomes empty, so paths are just the item names. The path lookup
				// (no parent) sees every entry: IncludeFiles and ExcludeFiles filter listings only.
				parentPath = StringUtil.IfEmpty(parent, "");
				entries = parent == null ? ConnectionStringParser.EmptyFileFilter() : ConnectionStringParser.BuildFileFilter(settings);
			}

			public FilteredItemList<RemoteFileInfo> GetEntries()
			{
				FilteredItemList<RemoteFileInfo> result = this.entries;

				return result;
			}

			void IJsonOperation.xH(RSBContext context) { OnEntry(context); }

			/// <summary>
			/// Entries whose type is neither "file" nor "folder" are skipped. A missing modified_at
			/// or created_at becomes -1. The Id is stored so that Resolve can skip the name walk
			/// when the entry is used again.
			/// </summary>
			public void OnEntry(RSBContext context)
			{
				RSSBus.RSBItem item = context.GetOutputItem();
				if (StringUtil.EqualsIgnoreCase(item.GetAttr("type"), "file") || StringUtil.EqualsIgnoreCase(item.GetAttr("type"), "folder"))
				{
					string name = item.GetAttr("name");
					string path = this.parentPath + name;

					long dt = !StringUtil.IsNullOrEmpty(item.GetAttr("modified_at")) ? DateTimeValue.D(item.GetAttr("modified_at")).YL() : -1;
					long ct = !StringUtil.IsNullOrEmpty(item.GetAttr("created_at")) ? DateTimeValue.D(item.GetAttr("created_at")).YL() : -1;

					RemoteFileInfo file = new RemoteFileInfo(EntryKind.Box, path, name, StringUtil.EqualsIgnoreCase(item.GetAttr("type"), "file"), dt, ct);
					file.y("Id", item.GetAttr("Id"));

					entries.Add(file);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Drive for Cache
	/// </summary>
	class CopyEmulatingProvider : IFileStore, IDirectoryStore
	{
		/// <summary>
		/// Every member except CopyItem calls straight through to this store.
		/// </summary>
		readonly IFileStore inner;
		readonly StorageArgs args;
		readonly ConnectionSettings settings;

		public CopyEmulatingProvider(IFileStore inner, StorageArgs args, ConnectionSettings settings)
		{
			this.inner = inner;
			this.args = args;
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

		/// <summary>
		/// Points args at a writer for a temporary file named with a unique prefix plus source's
		/// I(), runs Download into it, then uploads that file. Before the upload, target is set
		/// through D to its g() plus "/" plus source's I(), so the caller's target object is
		/// changed. Any failure is logged and rethrown as AzureConfigException.
		/// </summary>
		public void CopyItem(RemoteFileInfo source, RemoteFileInfo target)
		{
			string tempPath = StringUtil.w() + "\\" + StringUtil.U() + "_" + source.I();

			ITransformInput outputStream = args.n();
			BodyStream tempStream = null;
			TempFileWriter fileStream = null;

			try
			{
				fileStream = new TempFileWriter(tempPath);
				args.q(fileStream);

				tempStream = new FileBodyStream(tempPath);

				//Make sure we stream latest data to cached stream
				this.Download(source);

				target.D(target.g() + "/" + source.I());
				this.UploadItem(target, tempStream);
			}
			catch (Exception e)
			{
				ConnectionStringParser.LogError(settings.GetLogger(), e);
				throw new AzureConfigException(StringUtil.Td(e));
			}
			finally
			{
				// The original value from args.n() is restored and the temporary file removed on
				// every path. Close errors are logged, not thrown.
				args.q(outputStream);

				try
				{
					if (tempStream != null)
						tempStream.mx();

					if (fileStream != null)
						fileStream.Wj();
				}
				catch (IOException et)
				{
					ConnectionStringParser.LogError(settings.GetLogger(), et);
				}

				StringUtil.Ye(tempPath);
			}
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

	sealed class RecursiveListingProvider : IFileStore, IDirectoryStore
	{
		readonly IFileStore inner;
		readonly ConnectionSettings settings;
		/// <summary>
		/// True, which the two-argument constructor chooses, deletes folders one level at a time;
		/// false deletes from one deep listing.
		/// </summary>
		readonly bool deleteByLevel;

		public RecursiveListingProvider(IFileStore inner, ConnectionSettings settings) : this(inner, settings, true)
		{

		}

		public RecursiveListingProvider(IFileStore inner, ConnectionSettings settings, bool deleteByLevel)
		{
			this.inner = inner;
			this.settings = settings;
			this.deleteByLevel = deleteByLevel;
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

		/// <summary>
		/// Only entries where e() holds are emptied first; any other entry goes straight to the
		/// inner store.
		/// </summary>
		public bool DeleteItem(RemoteFileInfo file)
		{
			if (file.e())
			{
				return (deleteByLevel) ? DeleteDirectory(file) : DeleteDirectoryFlat(file);
			}
			return inner.DeleteItem(file);
		}

		/// <summary>
		/// Lists only direct children with the filters forced to include everything. The four
		/// settings are restored in finally even if listing fails. The restored values are the
		/// parsed forms, so an unset depth comes back as "-1" and the flag as "True" or "False".
		/// Results of file deletes are ignored.
		/// </summary>
		private bool DeleteDirectory(RemoteFileInfo folder)
		{
			try {
				bool result = true;

				bool includeSubDir = StringUtil.ToBool(settings.GetAttribute("IncludeSubdirectories"), false);
				int subDirLevel = StringUtil.ParseInt(settings.GetAttribute("DirectoryRetrievalDepth"), -1);
				string filesFilter = settings.GetAttribute("IncludeFiles");
				string filesExcept = settings.GetAttribute("ExcludeFiles");
				StringList<RemoteFileInfo> entries;

				try {
					settings.SetAttribute("DirectoryRetrievalDepth", "0");
					settings.SetAttribute("IncludeSubdirectories", "false");
					settings.SetAttribute("IncludeFiles", "*");
					settings.SetAttribute("ExcludeFiles", "");

					entries = inner.ListItems(folder);
				} finally {
					settings.SetAttribute("IncludeSubdirectories", includeSubDir.ToString());
					settings.SetAttribute("DirectoryRetrievalDepth", subDirLevel.ToString());
					settings.SetAttribute("IncludeFiles", filesFilter);
					settings.SetAttribute("ExcludeFiles", filesExcept);
				}

				if (entries != null)
				{
					foreach (RemoteFileInfo entry in entries)
					{
						if (entry.X())
						{
							inner.DeleteItem(entry);
						} else {
							// Because && short-circuits, once one subfolder fails, the remaining
							// subfolders are no longer recursed into and the folder itself is not
							// deleted.
							result = result && DeleteDirectory(entry);
						}
					}
				}
				
				return result && inner.DeleteItem(folder);
			} catch (Exception ex) {
				ConnectionStringParser.LogError(settings.GetLogger(), ex);
			}

			return false;
		}

		/// <summary>
		/// Takes one full-depth listing, with depth -1 and subdirectories on. The two depth flags
		/// are written through GetItem().SetAttr and the filters through SetAttribute, all restored
		/// in finally. The first failed delete stops the whole operation with false, and no later
		/// entries are attempted.
		/// </summary>
		private bool DeleteDirectoryFlat(RemoteFileInfo folder)
		{
			try {
				bool includeSubDir = StringUtil.ToBool(settings.GetAttribute("IncludeSubdirectories"), false);
				int subDirLevel = StringUtil.ParseInt(settings.GetAttribute("DirectoryRetrievalDepth"), -1);
				string filesFilter = settings.GetAttribute("IncludeFiles");
				string filesExcept = settings.GetAttribute("ExcludeFiles");
				StringList<RemoteFileInfo> dc;

				try {
					settings.GetItem().SetAttr("DirectoryRetrievalDepth", "-1");
					settings.GetItem().SetAttr("IncludeSubdirectories", "true");
					settings.SetAttribute("IncludeFiles", "*");
					settings.SetAttribute("ExcludeFiles", "");

					dc = inner.ListItems(folder);
				} finally {
					settings.GetItem().SetAttr("IncludeSubdirectories", includeSubDir.ToString());
					settings.GetItem().SetAttr("DirectoryRetrievalDepth", subDirLevel.ToString());
					settings.SetAttribute("IncludeFiles", filesFilter);
					settings.SetAttribute("ExcludeFiles", filesExcept);
				}

				if (dc != null)
				{
					// The folder itself is deleted directly when the listing is empty; otherwise the
					// files are removed first, then the subfolders deepest first.
					if (dc.QG() == 0) 
					{
						return inner.DeleteItem(folder);
					}

					List<RemoteFileInfo> subFolders = new List<RemoteFileInfo>();
					foreach (RemoteFileInfo entry in dc) {
						if (entry.X()) 
						{
							if (!inner.DeleteItem(entry)) {
								return false;
							}
						}
						else
						{
							subFolders.Add(entry);
						}
					}

					// Longest g() first, so "a/b/c" is deleted before "a/b" and each folder is
					// already empty when its own delete runs.
					subFolders.Sort((a, b) => b.g().Length.CompareTo(a.g().Length));
					foreach (RemoteFileInfo sub in subFolders) {
						if (!inner.DeleteItem(sub)) {
							return false;
						}
					}
				}
				return inner.DeleteItem(folder);
			} catch (Exception ex) {
				ConnectionStringParser.LogError(settings.GetLogger(), ex);
			}

			return false;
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
