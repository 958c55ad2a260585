/*
 * Delegates every file-store operation to an inner store, changing only how CopyItem builds its
 * targets. When source.e() is true, CopyItem temporarily switches the shared settings to a full
 * recursive listing and copies each listed child whose X() is true to a path under the target. Any
 * other source is copied as a single item into the target directory.
 */
using System;

namespace SharePointConnector
{
  internal class RecursiveListingDecorator : IFileStore, IDirectoryStore
  {
    private readonly IFileStore inner;
    private readonly ConnectionSettings settings;

    public RecursiveListingDecorator(IFileStore inner, ConnectionSettings settings)
    {
      this.inner = inner;
      this.settings = settings;
    }

    public void Download(RemoteFileInfo file)
    {
      inner.Download(file);
    }

    public FilteredItemList<RemoteFileInfo> ListItems(RemoteFileInfo file)
    {
      return inner.ListItems(file);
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
    /// The two attributes are changed on the shared settings item and restored in the finally
    /// block, so ListItems sees depth -1 with subdirectories on, and the restore runs even if
    /// listing throws. The restore writes back parsed values, so an unset IncludeSubdirectories
    /// returns as "False" and an unset depth as "-1".
    /// </summary>
    public void CopyItem(RemoteFileInfo source, RemoteFileInfo target)
    {
      bool includeSubdirectories;
      bool skip = !source.e();
      if (!skip)
      {
        includeSubdirectories = StringUtil.ToBool(settings.GetAttribute("IncludeSubdirectories"), false);
        int depth = StringUtil.ParseInt(settings.GetAttribute("DirectoryRetrievalDepth"), -1);
        StringList<RemoteFileInfo> children;
        try
        {
          settings.GetItem().SetAttr("DirectoryRetrievalDepth", "-1");
          settings.GetItem().SetAttr("IncludeSubdirectories", "true");
          children = inner.ListItems(source);
        }
        finally
        {
          settings.GetItem().SetAttr("IncludeSubdirectories", string.Concat(includeSubdirectories));
          settings.GetItem().SetAttr("DirectoryRetrievalDepth", string.Concat(depth));
        }

        skip = children == null;
        if (!skip)
        {
          int prefixLength = source.g().Length;
          ItemEnumerator<RemoteFileInfo> items = children.c();
          try
          {
            while (items.MoveNext())
            {
              RemoteFileInfo child = items.Current;
              skip = !child.X();
              if (!skip)
              {
                // Joins target, source name and the child's text after the source prefix. For
                // example, with target.g() "/out", source.I() "docs", source.g() "/docs" and
                // child.g() "/docs/a.txt", the joined text is "/out/docs//a.txt" before it goes
                // through StringUtil.wL with the pattern "\\/+" and "/".
                string[] parts = new string[5];
                parts[0] = target.g();
                parts[1] = "/";
                parts[2] = source.I();
                parts[3] = "/";
                parts[4] = child.g().Substring(prefixLength);
                string path = StringUtil.wL(string.Concat(parts), "\\/+", "/");
                // One trailing slash is removed before the copy.
                skip = !path.EndsWith("/");
                if (!skip)
                {
                  path = StringSlicer.F(path, 0, path.Length - 1);
                }

                inner.CopyItem(child, new RemoteFileInfo(EntryKind.Local, path, child.I(), child.X()));
              }
            }
          }
          finally
          {
            if (items != null)
            {
              ((IDisposable)items).Dispose();
            }
          }
        }
      }
      else
      {
        // Adds a slash to target.g() only when it lacks one, then appends source.I(). The new
        // entry takes target.X(), not source.X().
        string path = target.g();
        skip = path.EndsWith("/");
        if (!skip)
        {
          path += "/";
        }

        path += source.I();
        inner.CopyItem(source, new RemoteFileInfo(EntryKind.Local, path, source.I(), target.X()));
      }
    }

    public void MoveItem(RemoteFileInfo source, RemoteFileInfo target)
    {
      inner.MoveItem(source, target);
    }

    public void UploadItem(RemoteFileInfo file, BodyStream body)
    {
      inner.UploadItem(file, body);
    }

    public void Close()
    {
      inner.Close();
    }
  }
}
