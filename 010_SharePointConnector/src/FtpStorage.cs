/*
 * Implements the file store over FTP or FTPS using a ConfiguredFtpClient built from the connection
 * settings. Transfers and listings go through ConnectionConfigurator helpers, deletes try file
 * removal and then directory removal, and copy and move are rejected. Flush and Close act on the
 * shared StorageArgs and the client; Close also disposes the client.
 */
using System;
using RSSBus;

namespace SharePointConnector
{
  internal sealed class FtpStorage : IFileStore, IDirectoryStore
  {
    private readonly ConfiguredFtpClient client;
    private readonly ConnectionSettings settings;
    private readonly StorageArgs args;

    internal FtpStorage(ConnectionSettings settings, StorageArgs args)
    {
      this.settings = settings;
      this.args = args;
      this.client = new ConfiguredFtpClient(settings);
    }

    public void Download(RemoteFileInfo file)
    {
      // Delegates to ConnectionConfigurator.UploadFile with the client and args.
      ConnectionConfigurator.UploadFile(this.client, this.args, file);
    }

    public FilteredItemList<RemoteFileInfo> ListItems(RemoteFileInfo file)
    {
      FilteredItemList<RemoteFileInfo> items = ConnectionStringParser.BuildFileFilter(this.settings);
      try
      {
        items = ConnectionConfigurator.ListDirectory(this.client, this.settings, this.args, file.g());
      }
      catch (Exception ex)
      {
        // A "directory not found" error yields the empty filtered list built above. Other errors
        // are wrapped in AzureConfigException.
        if (!StringUtil.Td(ex).Contains("directory not found"))
          throw new AzureConfigException(ex);
      }
      return items;
    }

    public void Flush()
    {
      if (this.args != null)
        this.args.U();
      this.client.EndListing();
    }

    public bool DeleteItem(RemoteFileInfo file)
    {
      string path = this.GetRemotePath(file);
      bool fileDeleted = false;
      // The path is tried as a file and then as a directory. Each failure is logged, and the
      // result is true if either succeeded.
      try
      {
        this.client.DeleteFile(path);
        fileDeleted = true;
      }
      catch (Exception ex)
      {
        ConnectionStringParser.LogError(this.settings.GetLogger(), ex);
      }
      bool directoryRemoved = false;
      try
      {
        this.client.RemoveDirectory(path);
        directoryRemoved = true;
      }
      catch (Exception ex)
      {
        ConnectionStringParser.LogError(this.settings.GetLogger(), ex);
      }
      return fileDeleted || directoryRemoved;
    }

    public void CopyItem(RemoteFileInfo file, RemoteFileInfo target)
    {
      throw new AzureConfigException("The 'COPY' operation is not supported for this storage.");
    }

    public void MoveItem(RemoteFileInfo file, RemoteFileInfo target)
    {
      throw new AzureConfigException("The 'MOVE' operation is not supported for this storage.");
    }

    public void UploadItem(RemoteFileInfo file, BodyStream content)
    {
      // Upload failures are logged and then wrapped and thrown to the caller.
      try
      {
        this.client.SetFileName(this.GetRemotePath(file));
        this.client.RemoveProgressReporter(content);
        this.client.SetAuthMethod();
      }
      catch (Exception ex)
      {
        ConnectionStringParser.LogError(this.settings.GetLogger(), ex);
        throw new AzureConfigException(ex);
      }
    }

    public void Close()
    {
      if (this.args != null)
        this.args.J();
      // The client is disposed, so it can't serve further calls.
      this.client.Dispose();
    }

    public static EntryKind[] GetFeatures()
    {
      return new EntryKind[2]{ EntryKind.Ftp, EntryKind.Ftps };
    }

    private string GetRemotePath(RemoteFileInfo file)
    {
      string path = file.g();
      // For example, "dir/a.txt" becomes "/dir/a.txt"; null or empty input is returned as is.
      if (!StringUtil.IsNullOrEmpty(path) && !path.StartsWith("/"))
        path = "/" + path;
      return path;
    }
  }
}
