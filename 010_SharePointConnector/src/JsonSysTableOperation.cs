/*
 * Produces column metadata rows for a JSON table, or, when BackwardsCompatibilityMode is set,
 * reads the data source through XmlGetOperation2 with jsonpath parts as repeat elements. Exec
 * records catalog and schema names from j, and FireItem stamps them on every row it pushes. The
 * metadata path works out the row and column paths for the JSONROWS format. For other formats it
 * resolves the jsonpath, exclude paths, parent table path and discovery uri from table info under
 * the relational or document model, then runs JsonStreamTableColumnsParser with this object as
 * callback.
 */
using System;
using RSSBus;


namespace SharePointConnector {
internal class JsonSysTableOperation: BaseJsonOperation, RSSBus.RSBOperation, RSSBus.RSBCallback {
    /// <summary>
    /// Set in Exec before either path runs, and read by FireItem for each pushed row.
    /// </summary>
    internal String CatalogName;

    internal String SchemaName;

    public String Info() {
 return "";
}

  public void Exec(RSSBus.RSBContext context) {
    base.w(context);
    this.CatalogName = this.j.GetCatalogName();
    this.SchemaName = this.j.GetSchemaName();
    bool backwardsCompatible = StringUtil.ToBool(m.GetAttr("BackwardsCompatibilityMode"), false);
    if (backwardsCompatible) {
      this.ExecuteDataSource(context);
    }
    else {
      this.ExecuteColumnMetadata(context);
    }

  }

  public void ExecuteDataSource(RSSBus.RSBContext context) {
    // All repeat element tags are requested. Each ';'-separated jsonpath part becomes a
    // repeatelement at index 0, 1, and so on.
    m.SetAttr("getallrepeatelementtags", "TRUE");
    if (!StringUtil.IsNullOrEmpty(m.GetAttr("jsonpath"))) {
      int position = 0;
      String[] parts = StringUtil.wU(m.GetAttr("jsonpath"), true, ";");
      for (int p = 0; p < parts.Length; p++) {
        String part = parts[p];
        m.SetAttr("repeatelement", part, position);
        position++;
      }

    }

    if (PathResolver.IsRemoteUri(m.GetAttr("uri"))) {
      // Resolution is limited to the JSON and TXT extensions and uses the tablename input; a
      // non-empty result replaces the URI.
      String uri = PathResolver.ResolveTableUri(this.i, m, "JSON,TXT", this.i.GetInput("tablename"));
      if (!StringUtil.IsNullOrEmpty(uri)) {
        m.SetAttr("URI", uri);
      }

    }

    this.i.Call(new XmlGetOperation2(), m, this);
  }

  public void ExecuteColumnMetadata(RSSBus.RSBContext context) {
    // A missing tablename becomes the empty string, which only matters for the lookups below.
    String tableName = StringUtil.IfEmpty(m.GetAttr("tablename"), "");
    EvdeFen.Sql.TableInfo info;
    if (StringUtil.IfEmpty(m.GetAttr("JSONFormat"), "JSON").ToUpper().Equals("JSONROWS")) {
      // JSONROWS cannot work without a jsonpath, so a missing one is an error before any lookup.
      if (StringUtil.IsNullOrEmpty(m.GetAttr("JSONPath"))) {
        throw new RSSBus.RSBException("JSONSysTableColumns", "A JSONPath value must be specified when using the " + m.GetAttr("JSONFormat").ToUpper() + " JSONFormat.");
      }

      // A failed lookup is ignored, and the path attributes keep whatever m already held.
      try {
        info = TableLookup.F(context, tableName, false);
        m.SetAttr("jsonformat", info.GetExtraInfo("jsonformat"));
        m.SetAttr("columnspath", info.GetExtraInfo("columnspath"));
        m.SetAttr("columnnamepath", info.GetExtraInfo("columnnamepath"));
        m.SetAttr("rowspath", info.GetExtraInfo("rowspath"));
        m.SetAttr("rowvaluepath", info.GetExtraInfo("rowvaluepath"));
      }
      catch (System.Exception) {
      }

      if (StringUtil.IsNullOrEmpty(m.GetAttr("columnspath"))) {
        // This split uses Split rather than wU, unlike the get operation.
        String[] parts = StringUtil.Split(m.GetAttr("jsonpath"), ";");
        for (int p = 0; p < parts.Length; p++) {
          String part = parts[p];
          if (part.StartsWith("column:")) {
            m.SetAttr("columnspath", StringSlicer.P(part, "column:".Length));
          }
          else {
            if (part.StartsWith("columnname:")) {
              m.SetAttr("columnnamepath", StringSlicer.P(part, "columnname:".Length));
            }
            else {
              if (part.StartsWith("row:")) {
                m.SetAttr("rowspath", StringSlicer.P(part, "row:".Length));
              }
              else {
                if (part.StartsWith("rowvalue:")) {
                  m.SetAttr("rowvaluepath", StringSlicer.P(part, "rowvalue:".Length));
                }
                else {
                  m.SetAttr("rowspath", part);
                }
              }
            }
          }
        }

      }

      m.SetAttr("jsonformat", "JSONROWS");
      this.i.Call(new JsonStreamTableColumnsParser(), m, this);
    }
    else {
      String discoveryUri = m.GetAttr("metadatadiscoveryuri");
      // Unlike the get operation, only the DataModel connection property is consulted here, not a
      // datamodel attribute.
      bool isRelational = StringUtil.IfEmpty(j.GetConnectionProperty("DataModel"), "DOCUMENT").ToUpperInvariant().Equals("RELATIONAL");
      String jsonPath = null;
      if (isRelational) {
        String excludePaths = null;
        String parentTableName = null;
        String parentTablePath = null;
        String parentName = "";
        String childName = "";
        String remainder = "";
        String middle = "";
        // A name with a dot after its first character is split into child, parent, remainder and
        // middle parts. The middle part is filled only when the first and last dots differ.
        int lastDot = tableName.LastIndexOf('.');
        if (lastDot > 0) {
          childName = StringSlicer.P(tableName, lastDot + 1);
          int firstDot = tableName.IndexOf('.');
          parentName = StringSlicer.F(tableName, 0, firstDot);
          remainder = StringSlicer.P(tableName, firstDot + 1);
          if (firstDot < lastDot) {
            middle = StringSlicer.F(tableName, firstDot + 1, lastDot);
          }

        }

        bool tableFound = false;
        // The lookup uses the child name or, if there is none, the whole name. The jsonpath
        // becomes the repeatelement, and excludepaths split on ';' become indexed
        // excludecolumnpaths. tableFound is set only if every step succeeds.
        try {
          info = TableLookup.F(context, !StringUtil.IsNullOrEmpty(childName) ? childName : tableName, false);
          discoveryUri = info.GetExtraInfo("metadatadiscoveryuri");
          StringUtil.ToBool(info.GetExtraInfo("pusherrorsinresultset"), false);
          jsonPath = info.GetExtraInfo("jsonpath");
          excludePaths = info.GetExtraInfo("excludepaths");
          parentTableName = info.GetExtraInfo("parenttablename");
          parentTablePath = info.GetExtraInfo("parenttablepath");
          m.SetAttr("repeatelement", jsonPath);
          if (!StringUtil.IsNullOrEmpty(excludePaths)) {
            String[] paths = StringUtil.Split(excludePaths, ";");
            for (int index = 0; index < paths.Length; index++) {
              m.SetAttr("excludecolumnpaths", paths[index], index);
            }

          }

          m.SetAttr("parenttablename", parentTableName);
          m.SetAttr("parenttablepath", parentTablePath);
          tableFound = true;
        }
        catch (System.Exception) {
        }

        // The same parent fallback as the get operation. In addition, the discovery uri defaults
        // to the first uri once ValidateUris has run.
        if (StringUtil.IsNullOrEmpty(jsonPath) && !StringUtil.IsNullOrEmpty(parentName)) {
          try {
            info = TableLookup.F(context, parentName, false);
            discoveryUri = info.GetExtraInfo("metadatadiscoveryuri");
            StringUtil.ToBool(info.GetExtraInfo("pusherrorsinresultset"), false);
            jsonPath = info.GetExtraInfo("jsonpath");
          }
          catch (System.Exception) {
          }

          if (StringUtil.IsNullOrEmpty(jsonPath)) {
            jsonPath = m.GetAttr("jsonpath");
          }

          if (StringUtil.IsNullOrEmpty(jsonPath)) {
            throw new RSSBus.RSBException("JSONGet", "Vertically flattening tables defined in RSD files is not permitted.  A JSONPath must be specified to vertically flatten this table.");
          }

          if (StringUtil.IsNullOrEmpty(discoveryUri)) {
            PathResolver.ValidateUris(this.i, m, this.K, this.U);
            discoveryUri = m.GetAttr("uri", 0);
          }

          String flattenMode = BaseJsonOperation.k(m, discoveryUri);
          String parentPath = BaseJsonOperation.s(m, jsonPath, flattenMode, parentName, remainder, StringUtil.IfEmpty(j.GetConnectionProperty("DataModel"), "DOCUMENT"));
          m.SetAttr("parenttablepath", StringUtil.IsNullOrEmpty(middle) ? parentPath : parentPath + "." + middle);
        }
        else {
          // With no parent name and a failed lookup, the method returns without calling the
          // parser, so no rows are produced.
          if (!tableFound) {
            return;
          }

        }

      }
      else {
        String parentName = "";
        String remainder = "";
        int dot = tableName.IndexOf('.');
        if (dot > 0) {
          parentName = StringSlicer.F(tableName, 0, dot);
          remainder = StringSlicer.P(tableName, dot + 1);
        }

        try {
          // The lookup uses the part before the first dot, or the whole name when there is no dot.
          info = TableLookup.F(context, !StringUtil.IsNullOrEmpty(parentName) ? parentName : tableName, false);
          discoveryUri = info.GetExtraInfo("metadatadiscoveryuri");
          StringUtil.ToBool(info.GetExtraInfo("pusherrorsinresultset"), false);
          jsonPath = info.GetExtraInfo("jsonpath");
        }
        catch (System.Exception) {
        }

        if (StringUtil.IsNullOrEmpty(jsonPath)) {
          jsonPath = m.GetAttr("jsonpath");
        }

        if (StringUtil.IsNullOrEmpty(discoveryUri)) {
          PathResolver.ValidateUris(this.i, m, this.K, this.U);
          discoveryUri = m.GetAttr("uri", 0);
        }

        String flattenMode = BaseJsonOperation.k(m, discoveryUri);
        BaseJsonOperation.s(m, jsonPath, flattenMode, parentName, remainder, StringUtil.IfEmpty(j.GetConnectionProperty("DataModel"), "DOCUMENT"));
      }

      // This is the last fallback for any path that left the discovery uri empty; whatever results
      // becomes the uri the parser reads.
      if (StringUtil.IsNullOrEmpty(discoveryUri)) {
        PathResolver.ValidateUris(this.i, m, this.K, this.U);
        discoveryUri = m.GetAttr("uri", 0);
      }

      m.SetAttr("uri", discoveryUri);
      m.SetAttr("getallrepeatelementtags", "TRUE");
      this.i.Call(new JsonStreamTableColumnsParser(), m, this);
    }
  }

  public void FireItem(RSSBus.RSBItem item) {
    // Every parsed column row gets the catalog and schema names recorded in Exec before it is
    // pushed.
    this.i.SetOutput("BaseCatalogName", this.CatalogName);
    this.i.SetOutput("BaseSchemaName", this.SchemaName);
    this.i.PushItem();
  }

}
}
