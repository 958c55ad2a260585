/*
 * Wraps another file store and, after each download or listing, throws if the shared StorageArgs
 * recorded an error, converting it through ConnectionStringParser. Every other call passes
 * straight through, so errors in those are reported only by the inner store.
 */
namespace SharePointConnector
{
  internal class ErrorCheckingStorage : IFileStore, IDirectoryStore
  {
    private readonly IFileStore inner;
    private readonly StorageArgs args;

    public ErrorCheckingStorage(IFileStore inner, StorageArgs args)
    {
      this.inner = inner;
      this.args = args;
    }

    public void Download(RemoteFileInfo file)
    {
      this.inner.Download(file);
      this.CheckError();
    }

    public FilteredItemList<RemoteFileInfo> ListItems(RemoteFileInfo file)
    {
      FilteredItemList<RemoteFileInfo> items = this.inner.ListItems(file);
      this.CheckError();
      return items;
    }

    public void Flush()
    {
      this.inner.Flush();
    }

    public bool DeleteItem(RemoteFileInfo file)
    {
      return this.inner.DeleteItem(file);
    }

    public void CopyItem(RemoteFileInfo file, RemoteFileInfo target)
    {
      this.inner.CopyItem(file, target);
    }

    public void MoveItem(RemoteFileInfo file, RemoteFileInfo target)
    {
      this.inner.MoveItem(file, target);
    }

    public void UploadItem(RemoteFileInfo file, BodyStream content)
    {
      this.inner.UploadItem(file, content);
    }

    public void Close()
    {
      this.inner.Close();
    }

    private void CheckError()
    {
      // args must be non-null; a null cph means no error was recorded.
      if (this.args.cph == null)
        return;
      throw ConnectionStringParser.ToStorageException(this.args.cph);
    }
  }
}
