/*
 * Implements file and directory operations on Dropbox through its HTTP API v2. Each operation
 * builds a request with DropboxRequests and normalizes paths to a single leading slash. It keeps
 * the latest HttpExecution in a field, so Flush and Close can act on it alongside the shared
 * StorageArgs. Listing is handed to FolderListing, and chunked uploads to DropboxChunkedUploader.
 */
using System;
using System.Linq;
using RSSBus;

namespace SharePointConnector
{
  internal sealed class DropboxStorage : IFileStore, IDirectoryStore
  {
    private readonly ConnectionSettings settings;
    private readonly StorageArgs args;
    /// <summary>
    /// Holds only the most recent request; each operation replaces it.
    /// </summary>
    private HttpExecution execution;

    internal DropboxStorage(ConnectionSettings settings, StorageArgs args)
    {
      this.settings = settings;
      this.args = args;
    }

    public void Download(RemoteFileInfo rbFile)
    {
      HttpRequestConfig context = DropboxRequests.CreateRequest(this.settings, true);
      // The file path travels in the Dropbox-API-Arg header rather than in the body.
      context.AddHeader("Dropbox-API-Arg", "{\"path\": \"" + this.NormalizePath(rbFile.g()) + "\"}");
      this.execution = new HttpExecution(context);
      // args is given to the execution as its content source before the request runs.
      this.execution.t((ContentSource) this.args);
      this.execution.t();
    }

    public FilteredItemList<RemoteFileInfo> ListItems(RemoteFileInfo rbFile)
    {
      // A new FolderListing is made per call because its paging cursor lives in fields.
      return new FolderListing().ListFiles(this.settings, rbFile.g());
    }

    public void Flush()
    {
      // Forwards to args and, if any request has run, to the last execution.
      if (this.args != null)
        this.args.U();
      if (this.execution == null)
        return;
      this.execution.U();
    }

    public bool DeleteItem(RemoteFileInfo rbFile)
    {
      try
      {
        HttpRequestConfig httpRequestConfig = DropboxRequests.CreateRequest(this.settings, false);
        httpRequestConfig.SetUrl("https://api.dropboxapi.com/2/files/delete_v2");
        this.execution = new HttpExecution(httpRequestConfig);
        this.execution.v("{\"path\": \"" + this.NormalizePath(rbFile.g()) + "\"}");
        string content = new HttpClient().q(this.execution);
        // Success needs a non-empty reply, a success status and a metadata id. Any other outcome
        // returns false, and thrown exceptions are logged first.
        if (!StringUtil.IsNullOrEmpty(content))
        {
          JsonReaderWrapper reader = new JsonReaderWrapper();
          reader.SetTrackComments(true);
          reader.SetKeyName(content);
          reader.MoveNext();
          return ConnectionStringParser.IsSuccessStatus(this.execution.r()) && reader.HasKey("/json/metadata/id");
        }
      }
      catch (Exception ex)
      {
        ConnectionStringParser.LogError(this.settings.GetLogger(), ex);
        return false;
      }
      return false;
    }

    public void CopyItem(RemoteFileInfo rbFile, RemoteFileInfo targetRbFile)
    {
      HttpRequestConfig context = DropboxRequests.CreateRequest(this.settings, false);
      context.SetUrl("https://api.dropboxapi.com/2/files/copy_v2");
      this.execution = new HttpExecution(context);
      HttpExecution conn = this.execution;
      string[] strArray = new string[5]{ "{\"from_path\": \"", null, null, null, null };
      strArray[1] = this.NormalizePath(rbFile.g());
      strArray[2] = "\",\"to_path\": \"";
      // The target is treated as a folder: to_path is the target path plus "/" plus rbFile.I(),
      // then normalized.
      strArray[3] = this.NormalizePath(targetRbFile.g() + "/" + rbFile.I());
      strArray[4] = "\"}";
      conn.v(string.Concat(strArray));
      this.execution.V();
    }

    public void MoveItem(RemoteFileInfo rbFile, RemoteFileInfo targetRbFile)
    {
      HttpRequestConfig context = DropboxRequests.CreateRequest(this.settings, false);
      context.SetUrl("https://api.dropboxapi.com/2/files/move_v2");
      this.execution = new HttpExecution(context);
      HttpExecution conn = this.execution;
      string[] strArray = new string[5]{ "{\"from_path\": \"", null, null, null, null };
      strArray[1] = this.NormalizePath(rbFile.g());
      strArray[2] = "\",\"to_path\": \"";
      // Same to_path rule as CopyItem.
      strArray[3] = this.NormalizePath(targetRbFile.g() + "/" + rbFile.I());
      strArray[4] = "\"}";
      conn.v(string.Concat(strArray));
      this.execution.V();
    }

    public void UploadItem(RemoteFileInfo rbFile, BodyStream content)
    {
      // ChunkSize comes from the attribute, then the connection property, then 5. Only -1 selects
      // a single-request upload; every other value, including 0, goes to the chunked uploader.
      int chunkSize = StringUtil.ParseInt(this.settings.GetAttribute("ChunkSize"), StringUtil.ParseInt(this.settings.GetConnectionProperty("ChunkSize"), 5));
      if (chunkSize == -1)
      {
        HttpRequestConfig context = DropboxRequests.CreateRequest(this.settings, false);
        context.SetUrl("https://content.dropboxapi.com/2/files/upload");
        context.SetContentType("application/octet-stream");
        JsonArgBuilder json = new JsonArgBuilder();
        json.P(false);
        json.v("/json/path", this.NormalizePath(rbFile.g()), JsonFieldOptions<JsonValue>.ajk);
        // Mode overwrite replaces any existing file at that path.
        json.v("/json/mode", "overwrite", JsonFieldOptions<JsonValue>.ajk);
        context.AddHeader("Dropbox-API-Arg", json.ToString());
        this.execution = new HttpExecution(context);
        this.execution.a(StringUtil.w(content));
        this.execution.V();
      }
      else
      {
        new DropboxChunkedUploader(this.settings).UploadConcurrently(this.NormalizePath(rbFile.g()), content);
      }
    }

    public void Close()
    {
      // Mirrors Flush but calls J on args and L on the last execution.
      if (this.args != null)
        this.args.J();
      if (this.execution == null)
        return;
      this.execution.L();
    }

    public static EntryKind[] GetFeatures()
    {
      return new EntryKind[1]{ EntryKind.Dropbox };
    }

    /// <summary>
    /// Runs of slashes or backslashes collapse to one '/', a leading slash is added and one
    /// trailing slash is dropped. For example, "a\\b//c/" becomes "/a/b/c". Null or empty input is
    /// returned unchanged.
    /// </summary>
    private string NormalizePath(string path)
    {
      if (!StringUtil.IsNullOrEmpty(path))
      {
        path = StringUtil.wL(path, "[\\\\/]+", "/");
        if (!path.StartsWith("/"))
          path = "/" + path;
        if (path.EndsWith("/"))
          path = StringSlicer.F(path, 0, path.Length - 1);
      }
      return path;
    }
  }
}
