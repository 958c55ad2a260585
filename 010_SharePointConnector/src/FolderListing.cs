/*
 * Lists a Dropbox folder by paging through list_folder and list_folder/continue, collecting
 * entries into a filtered list. ListFiles sends each request, and the JSON parser calls back
 * ProcessPage for every parsed object. ProcessPage updates the cursor and has-more flag and adds
 * file or folder entries. The loop repeats while those two fields say more pages remain.
 */
using System;
using System.Linq;
using RSSBus;

namespace SharePointConnector
{
  internal sealed class FolderListing : IJsonOperation
  {
    private FilteredItemList<RemoteFileInfo> items;
    /// <summary>
    /// Not reset by ListFiles, so each instance serves a single listing.
    /// </summary>
    private string cursor = null;
    private bool hasMore = false;

    public FolderListing()
    {
    }

    public FilteredItemList<RemoteFileInfo> ListFiles(ConnectionSettings context, string path)
    {
      this.items = ConnectionStringParser.BuildFileFilter(context);
      // IncludeSubdirectories turns on recursive listing.
      bool flag = StringUtil.ToBool(context.GetAttribute("IncludeSubdirectories"), false);
      path = FolderListing.NormalizePath(path);
      HttpRequestConfig httpRequestConfig = DropboxRequests.CreateRequest(context, false);
      do
      {
        string url = "https://api.dropboxapi.com/2/files/list_folder";
        JsonArgBuilder json = new JsonArgBuilder();
        // The first page is requested by path; later pages send only the cursor.
        if (this.cursor != null)
        {
          url += "/continue";
          json.v("/json/cursor", this.cursor, JsonFieldOptions<JsonValue>.ajk);
        }
        else
        {
          json.v("/json/path", path, JsonFieldOptions<JsonValue>.ajk);
          json.v("/json/recursive", StringUtil.Yz(flag), JsonFieldOptions<JsonValue>.m);
        }
        httpRequestConfig.SetUrl(url);
        JsonItemParser parser = new JsonItemParser(context.GetContext());
        parser.b(this);
        StringList<string> stringList = new StringList<string>();
        // Both the top-level object and each entry are reported to ProcessPage.
        stringList.Add("/json/");
        stringList.Add("/json/entries/");
        parser.xC(stringList);
        HttpRequestHandler handler = new HttpRequestHandler(httpRequestConfig, parser);
        handler.SetUrl(json.ToString());
        try
        {
          try
          {
            handler.SendPost();
          }
          catch (RSBException ex)
          {
            // A not_folder error ends the listing with whatever was collected; any other error is
            // rethrown.
            if (!StringUtil.Td(ex).Contains("not_folder"))
            {
              throw ex;
            }
            else
            {
              this.hasMore = false;
            }
          }
        }
        finally
        {
          // Runs whether the request succeeds or throws.
          handler.EndRequest();
        }
      }
      while (this.hasMore && this.cursor != null);
      return this.items;
    }

    void IJsonOperation.xH(RSBContext context) { ProcessPage(context); }

    public void ProcessPage(RSBContext context)
    {
      RSBItem outputItem = context.GetOutputItem();
      // Every reported object overwrites cursor and hasMore, so paging follows the values from the
      // last object the parser reports.
      this.cursor = outputItem.GetAttr("cursor");
      this.hasMore = StringUtil.ToBool(outputItem.GetAttr("has_more"), false);
      // Objects without .tag, such as the page wrapper, add no entry.
      if (outputItem.GetAttr(".tag") == null)
        return;
      bool flag = outputItem.GetAttr(".tag").Equals("folder");
      // A missing server_modified is stored as -1. Non-folder entries get true in the next
      // argument.
      long num = !StringUtil.IsNullOrEmpty(outputItem.GetAttr("server_modified")) ? DateTimeValue.D(outputItem.GetAttr("server_modified")).YL() : -1L;
      this.items.Add(new RemoteFileInfo(EntryKind.Dropbox, FolderListing.TrimLeadingSlash(outputItem.GetAttr("path_lower")), FolderListing.TrimLeadingSlash(outputItem.GetAttr("path_display")), !flag, num));
    }

    private static string NormalizePath(string path)
    {
      if (!StringUtil.IsNullOrEmpty(path))
      {
        if (path[0] != '/')
          path = "/" + path;
        if (path[path.Length - 1] == '/')
          path = StringSlicer.F(path, 0, path.Length - 1);
      }
      // For example, "docs/" becomes "/docs", and null or empty becomes "".
      return StringUtil.IfEmpty(path, "");
    }

    private static string TrimLeadingSlash(string path)
    {
      // For example, "/docs/a.txt" becomes "docs/a.txt".
      if (path.StartsWith("/"))
        path = StringSlicer.P(path, 1);
      return path;
    }
  }
}
