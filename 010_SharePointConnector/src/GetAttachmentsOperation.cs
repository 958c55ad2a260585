/*
 * Returns the attachments of one list item as output rows. Exec checks the list (or library) and
 * item id inputs, then configures a ConnectionProxy that receives this operation as its
 * IAttachmentSink, and runs the request. pB is the only code that fills attachmentUrls. After the
 * request, Exec emits one row per entry, carrying the URL, list, display name, item id and a file
 * name cut from the URL. The fields currentContext and attachmentUrls are shared between Exec and
 * the sink callbacks.
 */
using System;
using System.Collections.Generic;
using RSSBus;

namespace SharePointConnector {
  class GetAttachmentsOperation : RSSBus.RSBOperation, IAttachmentSink {
    private ItemList attachmentUrls = new ItemList();

    protected internal virtual string GetDescription() {
      return "";
    }

    protected internal virtual string GetTitle() {
      return "";
    }

    private RSSBus.RSBContext currentContext;
    public void Exec(RSSBus.RSBContext context) {
      currentContext = context;
      string ListId = context.GetInput("list"); 
      // The display name falls back to the list input when ListDisplayName is empty.
      string ListDisplayName = StringUtil.IfEmpty(context.GetInput("ListDisplayName"), ListId);
      if (StringUtil.IsNullOrEmpty(ListId)) {
       ListId = context.GetInput("library");
      }
      string itemId = context.GetInput("itemid");
      // Both a list or library value and an item id are required; if either is missing, a
      // SharePointFault is raised before any connection is configured.
      if (StringUtil.IsNullOrEmpty(ListId) || StringUtil.IsNullOrEmpty(itemId)) {
        throw new SharePointFault("07007", "SharePointException",  MessageCatalog.FormatMessage("Both a List and an ItemId must be specified to return Attachments.", new object[] {}));
      }
      ConnectionProxy utils = new ConnectionProxy(this);
      SharePointConnectionBuilder.ConfigureConnection(context, utils);
      if (StringUtil.q()){
        StringUtil.SU(context, null);
        utils.Query("UsePlatformHTTPClient=true");
      }
      utils.SetPrefix(ListId);
      string cookies = utils.Query("HttpCookies");
      if (!StringUtil.IsNullOrEmpty(cookies)) {
        utils.Query("HttpCookies=" + cookies);
      }
      try {
        utils.Remove(itemId);
      } catch(ConnectionException e) {
        SharePointConnectionBuilder.LogConnectionFailure(context, utils, e);
        SharePointConnectionBuilder.ThrowMappedError(context, e);
      }
      SharePointConnectionBuilder.LogConnectionDetails(context, utils);
      for (int i = 0 ; i < attachmentUrls.mB() ; i++) {
        string url = (string)attachmentUrls.F(i);
        string[] parts = StringUtil.Split(url, @"/");
        currentContext.SetOutput("url", (string)attachmentUrls.F(i));
        currentContext.SetOutput("list", ListId);
        currentContext.SetOutput("ListDisplayName", ListDisplayName);
        currentContext.SetOutput("itemid", itemId);
        if (StringUtil.IsNullOrEmpty(url)) {
          currentContext.SetOutput("name", "");
        } else {
          // The name is the last slash-separated segment; for example, .../docs/report.pdf gives
          // report.pdf.
          currentContext.SetOutput("name", parts[parts.Length - 1]);
        }
        currentContext.PushItem();
      }
    }

    public string Info() {
      return GetDescription();
    }

    public void pB(string url) {
      attachmentUrls.Add((object)url);
    }

    public void QT(int index, string name) {
    }

    public void xZ(int index, string name, string type, string value) {
    }

    /// <summary>
    /// Any exception from BlobUploader.c is caught and dropped, so result[0] keeps the value it
    /// came in with.
    /// </summary>
    public void u(byte[] data, string name, string type, string path, bool[] result) {
      try {
        result[0] = BlobUploader.c(currentContext, data, result[0]);
      } catch(System.Exception) {
      }
    }

    public void pi(string text) {
    }

  }
}
