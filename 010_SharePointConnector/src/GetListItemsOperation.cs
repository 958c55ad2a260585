/*
 * Fetches the items of a list or library through a ConnectionProxy and writes them out with a
 * DatabaseWriter. Exec turns the inputs into proxy settings: target list, fields, view, query
 * options, subfolder, paging marker, filter, row limit and folder scope. It runs the request with
 * response parsing turned off and hands the raw response text to the writer, together with a map
 * from row attributes to output names. SetItemOutput and ParseLookupValue give subclasses a
 * per-field mapping from item attributes to outputs.
 */
using System;
using RSSBus;

namespace SharePointConnector {
  class GetListItemsOperation : RSSBus.RSBOperation, IAttachmentSink {
    /// <summary>
    /// Reset to -1 on every Exec; the value -1 means no RowLimit is sent.
    /// </summary>
    private int maxResults = -1;

    protected internal virtual string GetBaseFields() {
      return "";
    }

    protected internal virtual string GetExtraFields() {
      return "";
    }

    private RSSBus.RSBContext currentContext;
    public void Exec(RSSBus.RSBContext context) {
      currentContext = context;
      ConnectionProxy utils = new ConnectionProxy(this);
      DatabaseWriter writer = new DatabaseWriter(context);
      writer.X(true);
      string r = "";
      SharePointConnectionBuilder.ConfigureConnection(context, utils);
      if (StringUtil.q()){
        StringUtil.SU(context, null);
        utils.Query("UsePlatformHTTPClient=true");
      }
      // The list input wins; library is used only when list is empty.
      if (StringUtil.IsNullOrEmpty(context.GetInput("list"))) {
        utils.SetPrefix(context.GetInput("library"));
      } else {
        utils.SetPrefix(context.GetInput("list"));
      }
      string fields = context.GetInput("fields");
      if (!StringUtil.IsNullOrEmpty(fields)) {
        // An asterisk means all fields and is sent as an empty value; otherwise spaces become
        // underscores, so Due Date,Owner becomes Due_Date,Owner.
        fields = fields.Equals("*") ? "" : context.GetInput("fields").Replace(" ", "_");
      }
      if (!StringUtil.IsNullOrEmpty(context.GetInput("viewid"))) {
        utils.Query("ViewId=" + context.GetInput("viewid"));
      }
      if (!StringUtil.IsNullOrEmpty(context.GetInput("queryoptions"))) {
        utils.Query("QueryOptions=" + context.GetInput("queryoptions"));
      }
      // Subfolder is set on every call, even when the input is empty.
      utils.Query("Subfolder=" + context.GetInput("subfolder"));
      if (!StringUtil.IsNullOrEmpty(context.GetInput("expandrecurrence"))) {
        utils.Query("ExpandRecurrence=" + StringUtil.ToBool(context.GetInput("expandrecurrence"), false));
      }
      if (!StringUtil.IsNullOrEmpty(context.GetInput("itemmarker"))) {
        utils.SetHeaderText(StringUtil.BY(context.GetInput("itemmarker")));
      }
      if (!StringUtil.IsNullOrEmpty(context.GetInput("filter"))) {
        utils.SetOption(context.GetInput("filter"));
      }
      maxResults = -1;
      // maxresults is used only when viewid is empty; when a view is given, no RowLimit is added.
      if (!(StringUtil.IsNullOrEmpty(context.GetInput("maxresults")) || !StringUtil.IsNullOrEmpty(context.GetInput("viewid")))) {
        maxResults = StringUtil.YN(context.GetInput("maxresults"));
      }
      if (maxResults != -1) {
        utils.Query("RowLimit=" + maxResults);
      }

      // The HttpCookies value is read before the remaining settings are applied and is written
      // back inside the try, just before Finish.
      string cookies = utils.Query("HttpCookies");
      utils.Query("IncludedFields=" + fields);
      if (!StringUtil.IsNullOrEmpty(context.GetInput("folderoption"))) {
        string folderOption = SharePointConnectionBuilder.GetInputOrDefault("folderoption", context, "RecursiveAll").ToLower();
        // Matching is done on the lowercased value; filesandfolders and any unrecognised value
        // send no Scope setting.
        if (folderOption.Equals("filesonly")) {
          utils.Query("Scope=FilesOnly");
        } else if (folderOption.Equals("filesandfolders")) {
        } else if (folderOption.Equals("recursive")) {
          utils.Query("Scope=Recursive");
        } else if (folderOption.Equals("recursiveall")) {
          utils.Query("Scope=RecursiveAll");
        }
      }
      try {
        utils.Query("ParseResponse=false");
        if (!StringUtil.IsNullOrEmpty(cookies)) {
          utils.Query("HttpCookies=" + cookies);
        }
        utils.Finish();
        SharePointConnectionBuilder.LogConnectionDetails(context, utils);
        r = utils.Query("SOAPResponse");
      } catch(ConnectionException e) {
        SharePointConnectionBuilder.LogConnectionFailure(context, utils, e);
        SharePointConnectionBuilder.ThrowMappedError(context, e);
      }
      HeaderMap columnset = new HeaderMap();
      int n = currentContext.GetInputCount("internalname");
      // Each internalname input X maps the row attribute ows_X to an output named X; for example,
      // Title maps .../row@ows_Title to Title.
      for (int i = 0 ; i < n ; i++) {
        string colname = "ows_" + currentContext.GetInput("internalname", i);
        columnset.D((object)("/Envelope/Body/GetListItemsResponse/GetListItemsResult/listitems/data/row@" + colname), (object)colname.Replace("ows_", ""));
      }
      // The response's ListItemCollectionPositionNext attribute is exposed as itemmarker, the same
      // name the itemmarker input is read from.
      columnset.D((object)"/Envelope/Body/GetListItemsResponse/GetListItemsResult/listitems/data@ListItemCollectionPositionNext", (object)"itemmarker");
      writer.X(columnset, "/Envelope/Body/GetListItemsResponse/GetListItemsResult/listitems/data/row", false);
      writer.c(r);
      writer.L();
    }

    public string Info() {
      return GetBaseFields();
    }

    public void pB(string url) {
    }

    public void QT(int index, string name) {
    }

    public void xZ(int index, string name, string type, string value) {
    }

    public void u(byte[] data, string name, string type, string path, bool[] result) {
      try {
        result[0] = BlobUploader.c(currentContext, data, result[0]);
      } catch (System.Exception) {
      }
    }

    public void pi(string text) {
    }

    /// <summary>
    /// field is lowercased first, so these base names match in any casing. A _moderationstatus
    /// value other than 0, 1 or 2 produces no output.
    /// </summary>
    protected internal virtual void SetItemOutput(RSSBus.RSBContext context, string field, string value) {
      field = field.ToLower();
      if (field.Equals("id")) {
        context.SetOutput("id", value);
      } else if (field.Equals("title")) {
        context.SetOutput("title", value);
      } else if (field.Equals("editor")) {
        context.SetOutput("modifiedby", ParseLookupValue(value));
      } else if (field.Equals("author")) {
        context.SetOutput("createdby", ParseLookupValue(value));
      } else if (field.Equals("created")) {
        context.SetOutput("created", value);
      } else if (field.Equals("modified")) {
        context.SetOutput("modified", value);
      } else if (field.Equals("_uiversionstring")) {
        context.SetOutput("version", value);
      } else if (field.Equals("contenttype")) {
        context.SetOutput("contenttype", value);
      } else if (field.Equals("encodedabsurl")) {
        context.SetOutput("absurl", value);
      } else if (field.Equals("_moderationstatus")) {
        if (value.Equals("0")) {
          context.SetOutput("moderationstatus", "Approved");
        } else if (value.Equals("1")) {
          context.SetOutput("moderationstatus", "Rejected");
        } else if (value.Equals("2")) {
          context.SetOutput("moderationstatus", "Pending");
        }
      }
    }

    /// <summary>
    /// When ;# is present, StringSlicer.P receives the offset just past the marker; for example,
    /// 7;#Sales has the marker at index 1, so the offset is 3. Null, empty or marker-free text is
    /// returned unchanged.
    /// </summary>
    internal static string ParseLookupValue(string txt) {
      if (StringUtil.IsNullOrEmpty(txt)) {
        return txt;
      }
      int z = txt.IndexOf(";#");
      if (z >= 0) {
        txt = StringSlicer.P((string) txt, (int) (z + 2));
      }
      return txt;
    }

  }
}
