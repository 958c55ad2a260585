using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.IO;
using System;

namespace dho210N {
  /// <summary>
  /// Base of the column handlers (HubSpotV3ListColumnsHandler): takes the call (hQ), lets the handler name its table
  /// and request (va), reads the shared columns of the table scripts it names (vd), sends the
  /// request and hands each row to fv (vh), then pushes the columns gathered in m (vP).
  /// </summary>
  internal class ColumnHandlerBase : CallHandlerBase, IO, Om {
    /// <summary>The columns gathered for the table.</summary>
    protected internal JavaStyleList<MetadataColumn> m = new JavaStyleList<MetadataColumn>();
    /// <summary>Whether the request named in va is sent.</summary>
    protected internal bool cjx = true;

    public void ez(HubSpotOperationContext context) {
      hQ(context);
      va();
      KeyValueTable scripts = vd();
      object script = scripts == null || p == null ? null : scripts.C(p.ToLowerInvariant());
      if (script != null)
        ReadScript((string)script);
      vh();
      vP();
    }

    public virtual void hQ(HubSpotOperationContext context) {
      TakeCall(context);
    }

    public virtual void va() {}

    public virtual KeyValueTable vd() { return null; }

    /// <summary>Sends the request r (when set), the rows at W's row path going to fv.</summary>
    public virtual void vh() {
      if (!cjx || string.IsNullOrEmpty(r))
        return;
      HubSpotScriptItem settings = new HubSpotScriptItem();
      settings.SetValue("url", r);
      if (W.RowPaths.Count > 0)
        settings.SetValue("repeatelement", W.RowPaths[0]);
      foreach (HubSpotScriptItem row in ciw.SendRequestForRows(null, settings, O))
        fv(row);
    }

    public virtual void fv(HubSpotScriptItem row) {}

    public virtual void vP() {}

    /// <summary>
    /// The columns of a table script (its info attrs), from the Location folder when it holds
    /// the file, else from the copy beside the assembly.
    /// </summary>
    private void ReadScript(string fileName) {
      string folder = B.GetConnectionProperty("Location");
      string file = string.IsNullOrEmpty(folder) ? null : Path.Combine(Environment.ExpandEnvironmentVariables(folder), fileName);
      if (file == null || !File.Exists(file))
        file = Path.Combine(Path.GetDirectoryName(new Uri(typeof(ColumnHandlerBase).Assembly.CodeBase).LocalPath), fileName);
      foreach (ScriptInfoField field in ScriptDocument.Parse(Path.GetFileNameWithoutExtension(fileName), File.ReadAllText(file)).Info.Attrs) {
        MetadataColumn column = new MetadataColumn(field.Name, p, B.GetSchemaName(), B.GetCatalogName());
        column.k(field.Get("xs:type") ?? "string");
        column.m = field.Get("key") == "true";
        column.D = field.Get("readonly") == "true";
        column.A(field.Description);
        column.g(field.Get("other:internalname"));
        column.J(field.Get("other:filterable") == "true");
        if (field.Get("other:relativexpath") != null)
          column.E("other:relativexpath", field.Get("other:relativexpath"));
        m.Add(column);
      }
    }
  }
}
