using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace dho210N {
  /// <summary>
  /// Base of the paged CRM v3 SELECT handlers (HubSpotV3SelectHandler). Page by page: the objects request builder
  /// (ciz) is given the statement, the table's columns (v), the page size (f) and the page's
  /// after cursor; the handler adjusts it (vW) and describes the request (va: address r, method
  /// Q, body, the paths of the rows) and each column's path (hj). The reply's rows (at the last
  /// row path that is not below one named before it; the members of the objects at the paths
  /// below it are the row's values too) become the call's rows in the table's columns; each goes to hK, which gives the next
  /// page's cursor (g.xd) when the page was full. The pages end when no cursor is given.
  /// </summary>
  internal class V3SelectHandlerBase : HubSpotCallHandler, IO, Om {
    /// <summary>The rows asked for a page.</summary>
    public int f;
    /// <summary>The step the search's offset moves by from page to page (the page size).</summary>
    public new int V;
    /// <summary>The rows of the current page read so far.</summary>
    public int t;
    /// <summary>The cursor of the current page.</summary>
    public string M;
    /// <summary>The columns of the call's table.</summary>
    public TableColumns v;
    /// <summary>Takes the next page's cursor.</summary>
    public Pages g = new Pages();

    internal sealed class Pages {
      internal string Next;
      public void xd(string after) { Next = after; }
    }

    public virtual void hK(HubSpotScriptItem s){}
    public virtual void hj(ColumnInfo c){}
    public virtual void va(){}

    /// <summary>Gives the builder the page to read: its size and cursor.</summary>
    protected internal virtual void vW(){
      ((HubSpotObjectsRequestBuilder)ciz).UU(f);
      ((HubSpotObjectsRequestBuilder)ciz).UJ(M);
    }

    protected internal override TableColumns Columns() {
      return v;
    }

    public virtual void ez(HubSpotOperationContext context) {
      CallHandlerBase call = this;
      TakeCall(context);
      v = gg.k(B, B.GetCatalogName(), B.GetSchemaName(), call.p);
      f = V = ax.ff(B.GetConnectionProperty("PageSize"), 100);
      string after = "0";
      while (true) {
        ciz = new HubSpotObjectsRequestBuilder();
        W = new RequestData();
        M = after;
        vQ();
        vW();
        ciz.w();
        va();
        foreach (ColumnInfo column in v.I())
          hj(column);
        g.Next = null;
        t = 0;
        foreach (HubSpotScriptItem row in Read())
          fv(row);
        if (ax.LZ(g.Next) || g.Next == after)
          return;
        after = g.Next;
      }
    }

    /// <summary>
    /// Sends the request W describes through HubSpotApiCall and gives its rows, each with the
    /// values of the reply's named paths (W.X, such as the next page's cursor).
    /// </summary>
    private IEnumerable<HubSpotScriptItem> Read() {
      List<string> paths = new List<string>();
      foreach (string path in W.RowPaths)
        if (!ax.LZ(path) && !paths.Contains(path.Trim()))
          paths.Add(path.Trim());
      // The rows are at the last path named that is not below a path named before it (the
      // listing's "/json/results", or "/json" once the handler names the single record's reply).
      string rows = "/json";
      for (int i = 0; i < paths.Count; i++) {
        bool below = false;
        for (int j = 0; j < i; j++)
          below |= paths[i].StartsWith(paths[j] + "/", StringComparison.OrdinalIgnoreCase);
        if (!below)
          rows = paths[i];
      }
      HubSpotScriptItem settings = new HubSpotScriptItem();
      settings.SetValue("url", W.Url ?? ((CallHandlerBase)this).r);
      settings.SetValue("requesttype", ax.fJ(W.Method ?? Q, "GET").ToUpperInvariant());
      if (W.Body != null)
        settings.SetValue("postdata", W.Body);
      settings.SetValue("repeatelement", rows);
      foreach (KeyValuePair<string, string> named in W.ColumnPaths) {
        if (named.Value.StartsWith("/json/", StringComparison.OrdinalIgnoreCase)) {
          settings.SetValue("staticxpaths#", named.Value);
          settings.SetValue("staticnames#", named.Key);
        }
      }
      List<HubSpotScriptItem> read = new List<HubSpotScriptItem>();
      CommandProperties properties = new CommandProperties(ciw, settings, null, read.Add);
      new HubSpotApiCall().ExecuteRequest(properties);
      foreach (HubSpotScriptItem row in read) {
        // The members of an object at a further path below the rows ("/json/results/properties")
        // are values of the row under their own names.
        foreach (string path in paths) {
          if (path.Length <= rows.Length || !path.StartsWith(rows + "/", StringComparison.OrdinalIgnoreCase))
            continue;
          string prefix = path.Substring(rows.Length + 1).Replace('/', '.') + ".";
          foreach (string name in row.ListNames())
            if (name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && name.IndexOf('.', prefix.Length) < 0 && row.GetValueCount(name.Substring(prefix.Length)) == 0)
              row.SetValue(name.Substring(prefix.Length), row.GetValue(name));
        }
        foreach (KeyValuePair<string, string> named in W.ColumnPaths)
          if (named.Value.StartsWith("/json/", StringComparison.OrdinalIgnoreCase))
            row.SetValue(named.Key, properties.Value(named.Key));
      }
      return read;
    }

    /// <summary>A row of the reply: the call's row in the table's columns (each read under its internal name), then hK.</summary>
    public void fv(HubSpotScriptItem row) {
      t++;
      HubSpotScriptItem output = new HubSpotScriptItem();
      foreach (ColumnInfo column in v.I()) {
        string name;
        string value = W.ColumnPaths.TryGetValue(column.GetColumnName(), out name) && !ax.LZ(name) ? row.GetValue(name) : null;
        if (value == null)
          value = row.GetValue(ax.fJ(column.GetExtraInfo("other:relativexpath"), column.GetColumnName()).TrimStart('/').Replace('/', '.'));
        output.SetValue(column.GetColumnName(), value);
      }
      ciw.PushItem(output);
      hK(row);
    }
  }
}
