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

    public void Add(RemoteFileInfo file)
    {
      inner.Add(file);
    }

    public FilteredItemList<RemoteFileInfo> ListChildren(RemoteFileInfo file)
    {
      FilteredItemList<RemoteFileInfo> children = inner.ListChildren(file);
      return children;
    }

    public void Flush()
    {
      inner.Flush();
    }

    public bool Exists(RemoteFileInfo file)
    {
      bool exists = inner.Exists(file);
      return exists;
    }

    public void ListRecursive(RemoteFileInfo source, RemoteFileInfo target)
    {
      bool includeSubdirectories;
      bool skip = !source.e();
      if (!skip)
      {
        includeSubdirectories = StringUtil.PU(settings.GetAttribute("IncludeSubdirectories"), false);
        int depth = StringUtil.Pl(settings.GetAttribute("DirectoryRetrievalDepth"), -1);
        StringList<RemoteFileInfo> children;
        try
        {
          settings.GetItem().SetAttr("DirectoryRetrievalDepth", "-1");
          settings.GetItem().SetAttr("IncludeSubdirectories", "true");
          children = inner.ListChildren(source);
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
                string[] parts = new string[5];
                parts[0] = target.g();
                parts[1] = "/";
                parts[2] = source.I();
                parts[3] = "/";
                parts[4] = child.g().Substring(prefixLength);
                string path = StringUtil.wL(string.Concat(parts), "\\/+", "/");
                skip = !path.EndsWith("/");
                if (!skip)
                {
                  path = StringSlicer.F(path, 0, path.Length - 1);
                }

                inner.ListRecursive(child, new RemoteFileInfo(EntryKind.Local, path, child.I(), child.X()));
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
        string path = target.g();
        skip = path.EndsWith("/");
        if (!skip)
        {
          path += "/";
        }

        path += source.I();
        inner.ListRecursive(source, new RemoteFileInfo(EntryKind.Local, path, source.I(), target.X()));
      }
    }

    public void Move(RemoteFileInfo source, RemoteFileInfo target)
    {
      inner.Move(source, target);
    }

    public void Copy(RemoteFileInfo file, BodyStream body)
    {
      inner.Copy(file, body);
    }

    public void Commit()
    {
      inner.Commit();
    }
  }
}
