/*
 * Runs a query against JSON data, choosing between two pipelines by the BackwardsCompatibilityMode
 * attribute. Both pipelines build an iterator id, decide paging from the statement type, and look
 * up a state entry under that id. If no usable entry exists or paging is on, they set reader
 * options on m and hand off to a reader: a column feed or JsonGetOperation2 when cqz is null, the
 * stored procedure's output columns, or the table's column set through t, D or r. Otherwise they
 * continue from the stored entry with P. Each row comes back to FireItem, which for write
 * statements pushes one @affectedrows row before the data rows.
 */
using System;
using RSSBus;


namespace SharePointConnector {
/// <summary>
/// Serves both as the operation that Exec runs and as the callback passed to every reader it calls,
/// so rows produced during Exec arrive at FireItem on this same object.
/// </summary>
internal class JsonGetOperation: BaseJsonOperation, RSSBus.RSBOperation, RSSBus.RSBCallback {
    /// <summary>
    /// Built from the table's column info just before t or r is called; the field is not read
    /// anywhere else here.
    /// </summary>
    private ColumnSet columnSet;

    private bool affectedRowsPushed;
    /// <summary>
    /// Holds only the stored procedure's feed items whose info:type is output, in feed order; it is
    /// filled before t or D receives it.
    /// </summary>
    internal RSSBus.RSBItem[] ColumnItems;

    public String Info() {
 return "";
}

  public void Exec(RSSBus.RSBContext context) {
    // w runs before the mode check. The flag defaults to false, so ExecuteDocument is the path
    // unless BackwardsCompatibilityMode is set true.
    w(context);
    bool backwardsCompatible = StringUtil.ToBool(m.GetAttr("BackwardsCompatibilityMode"), false);
    if (backwardsCompatible) {
      this.ExecuteVectorized(context);
    }
    else {
      this.ExecuteDocument(context);
    }
  }

  public void ExecuteVectorized(RSSBus.RSBContext context) {
    // The "JSON-" prefix plus the lookup result forms the state store key, and the same value is
    // kept on m as iteratorid.
    String iteratorId = "JSON-" + TableLookup.Lg(context, m);
    m.SetAttr("iteratorid", iteratorId);
    // This is false when cqz is null and false for SELECT, SELECT INTO and stored procedures; it
    // only supplies the default for enablepaging. For example, an UPDATE with no enablepaging
    // attribute leaves G true.
    bool isModification = cqz != null && cqz.GetStatementType() != EvdeFen.Sql.StatementType.SELECT && cqz.GetStatementType() != EvdeFen.Sql.StatementType.SELECTINTO && !cqz.IsStoredProcedure();
    this.G = StringUtil.ToBool(m.GetAttr("enablepaging"), isModification);
    StateStore store = (StateStore)context.GetObject("statestore");
    StateEntry entry = (StateEntry)store.jp(iteratorId);
    // A fresh read runs when there is no entry, when the entry holds no S, or when paging is on.
    // So while paging is on, a stored entry is never continued here.
    if (entry == null || entry.S == null || this.G) {
      m.SetAttr("usevectoritems", "TRUE");
      // An explicit value is kept; only an empty one becomes FALSE.
      m.SetAttr("getallrepeatelementtags", StringUtil.IfEmpty(m.GetAttr("getallrepeatelementtags"), "FALSE"));
      // pushrowsnext is always the inverse of G.
      if (this.G) {
        m.SetAttr("pushrowsnext", "FALSE");
      }
      else {
        m.SetAttr("pushrowsnext", "TRUE");
      }
      // indexxpathnodes defaults to true when absent, and its value is copied into
      // indexparentnodes.
      if (StringUtil.ToBool(m.GetAttr("indexxpathnodes"), true)) {
        m.SetAttr("indexparentnodes", "TRUE");
      }
      else {
        m.SetAttr("indexparentnodes", "FALSE");
      }
      // An entry containing ';' after its first character is split into separate entries. For
      // example, "a;b" and "c" become "a", "b", "c". A ';' at position 0 does not count, so such
      // an entry is kept whole.
      if (m.GetAttrCount("repeatelement") > 0) {
        StringList<String> elements = new StringList<String>();
        int count = m.GetAttrCount("repeatelement");
        bool split = false;
        for (int index = 0; index < count; index++) {
          if (StringUtil.IfEmpty(m.GetAttr("repeatelement", index), "").IndexOf(';') > 0) {
            String[] parts = StringUtil.wU(m.GetAttr("repeatelement", index), true, ";");
            for (int p = 0; p < parts.Length; p++) {
              String part = parts[p];
              elements.Add(part);
            }

            split = true;
          }
          else {
            elements.Add(m.GetAttr("repeatelement", index));
          }

        }

        // The list is rewritten only if some entry was split. Clearing first and then writing in
        // order gives each part its own index, 0 to n-1.
        if (split) {
          m.ClearAttrs("repeatelement");
          for (int index = 0; index < elements.QG(); index++) {
            m.SetAttr("repeatelement", elements.Cf(index), index);
          }

        }

        elements.Clear();
      }
      else {
        // With no repeatelement given, each ';'-separated part of jsonpath becomes a repeatelement
        // at indexes 0, 1, 2, and so on.
        if (!StringUtil.IsNullOrEmpty(m.GetAttr("jsonpath"))) {
          int position = 0;
          String[] parts = StringUtil.wU(m.GetAttr("jsonpath"), true, ";");
          for (int p = 0; p < parts.Length; p++) {
            String part = parts[p];
            m.SetAttr("repeatelement", part, position);
            position++;
          }

        }

      }

      if (cqz == null) {
        this.i.Call(new ColumnFeedOperation(), m, this);
      }
      else {
        if (cqz.IsStoredProcedure()) {
          // The procedure name comes from the exec target's table when present; otherwise it is
          // the original text held by cqz. ".rsb" is appended in both cases.
          String procedureName = null;
          if (cqz.GetExec() != null && cqz.GetExec().GetTable() != null) {
            procedureName = cqz.GetExec().GetTable().GetName();
          }
          else {
            procedureName = cqz.GetOriginal();
          }

          procedureName = procedureName + ".rsb";
          if (!StringUtil.IsNullOrEmpty(procedureName)) {
            m.SetAttr("@info", "");
            // The feed is requested with @info set on m, and only the items typed as output are
            // kept as columns.
            RSSBus.RSBItem[] items = this.i.GetFeed(procedureName, m, null);
            ItemList outputs = new ItemList();
            foreach (RSSBus.RSBItem item in items) {
              if (item.GetAttr("info:type") != null && item.GetAttr("info:type").Equals("output")) {
                outputs.Add(item);
              }

            }

            ColumnItems = new RSSBus.RSBItem[outputs.mB()];
            for (int index = 0; index < outputs.mB(); index++) {
              ColumnItems[index] = (RSSBus.RSBItem)outputs.F(index);
            }

          }
          else {
            throw new RSSBus.RSBException("JSONProviderError", "Failed to get columns for table.");
          }

          this.t(this.i, ColumnItems, m, this);
        }
        else {
          EvdeFen.Sql.SqlStatement statement = cqz.GetStatement();
          EvdeFen.Sql.SqlTable table = statement.GetTable();
          String tableName = table.GetName();
          // For a remote uri, the table's own uri replaces it, but only when one is found for the
          // table name.
          if (PathResolver.IsRemoteUri(m.GetAttr("uri"))) {
            String uri = PathResolver.GetInputOrTableUri(this.i, tableName);
            if (!StringUtil.IsNullOrEmpty(uri)) {
              m.SetAttr("uri", uri);
            }

          }

          EvdeFen.Sql.ColumnInfo[] columns = TableLookup.l(j, table.GetCatalog(), table.GetSchema(), table.GetName());
          columnSet = new ColumnSet(columns);
          m.SetAttr("query:table", table.GetName());
          bool isWrite = cqz.GetStatementType() == EvdeFen.Sql.StatementType.INSERT || cqz.GetStatementType() == EvdeFen.Sql.StatementType.UPDATE || cqz.GetStatementType() == EvdeFen.Sql.StatementType.UPSERT || cqz.GetStatementType() == EvdeFen.Sql.StatementType.DELETE;
          affectedRowsPushed = !isWrite;
          this.t(this.i, columnSet, m, this);
          // If no row reached FireItem during t, the affected-rows row is pushed here with a count
          // of 1. If a row did arrive, FireItem has already pushed it.
          if (!affectedRowsPushed) {
            this.i.SetOutput("@affectedrows", "1");
            this.i.PushItem();
          }

        }

      }

    }
    else {
      // Continuing: e takes the entry's S, and P runs with pagesize (default 1000) only while e
      // has another element. Otherwise nothing is pushed.
      e = entry.S;
      if (e.HasNext()) {
        P(m, StringUtil.ParseInt(m.GetAttr("pagesize"), 1000));
      }

    }

  }

  /// <summary>
  /// Follows the same iterator and paging setup as ExecuteVectorized, but does not force vector
  /// items, and derives repeat elements from jsonpath only for stored procedures.
  /// </summary>
  public void ExecuteDocument(RSSBus.RSBContext context) {
    String iteratorId = "JSON-" + TableLookup.Lg(context, m);
    m.SetAttr("iteratorid", iteratorId);
    bool isModification = cqz != null && cqz.GetStatementType() != EvdeFen.Sql.StatementType.SELECT && cqz.GetStatementType() != EvdeFen.Sql.StatementType.SELECTINTO && !cqz.IsStoredProcedure();
    this.G = StringUtil.ToBool(m.GetAttr("enablepaging"), isModification);
    StateStore store = (StateStore)context.GetObject("statestore");
    StateEntry entry = (StateEntry)store.jp(iteratorId);
    if (entry == null || entry.S == null || this.G) {
      if (this.G) {
        m.SetAttr("pushrowsnext", "FALSE");
      }
      else {
        m.SetAttr("pushrowsnext", "TRUE");
        // Errors are pushed into the result set only when ValidateUris returns true. This line
        // never sets the attribute to FALSE.
        bool pushErrors = PathResolver.ValidateUris(this.i, m, this.K, this.U);
        if (pushErrors) {
          m.SetAttr("pusherrorsinresultset", "TRUE");
        }

      }

      if (cqz == null) {
        this.i.Call(new JsonGetOperation2(), m, this);
      }
      else {
        if (cqz.IsStoredProcedure()) {
          // Each ';'-separated jsonpath part becomes an indexed repeatelement, but only when no
          // repeatelement was given.
          if (m.GetAttrCount("repeatelement") == 0 && !StringUtil.IsNullOrEmpty(m.GetAttr("jsonpath"))) {
            int position = 0;
            String[] parts = StringUtil.wU(m.GetAttr("jsonpath"), true, ";");
            for (int p = 0; p < parts.Length; p++) {
              String part = parts[p];
              m.SetAttr("repeatelement", part, position);
              position++;
            }

          }

          String procedureName = null;
          if (cqz.GetExec() != null && cqz.GetExec().GetTable() != null) {
            procedureName = cqz.GetExec().GetTable().GetName();
          }
          else {
            procedureName = cqz.GetOriginal();
          }

          procedureName = procedureName + ".rsb";
          if (!StringUtil.IsNullOrEmpty(procedureName)) {
            m.SetAttr("@info", "");
            RSSBus.RSBItem[] items = this.i.GetFeed(procedureName, m, null);
            ItemList outputs = new ItemList();
            foreach (RSSBus.RSBItem item in items) {
              if (item.GetAttr("info:type") != null && item.GetAttr("info:type").Equals("output")) {
                outputs.Add(item);
              }

            }

            ColumnItems = new RSSBus.RSBItem[outputs.mB()];
            for (int index = 0; index < outputs.mB(); index++) {
              ColumnItems[index] = (RSSBus.RSBItem)outputs.F(index);
            }

          }
          else {
            throw new RSSBus.RSBException("JSONProviderError", "Failed to get columns for table.");
          }

          this.D(this.i, ColumnItems, m, this);
        }
        else {
          EvdeFen.Sql.SqlStatement statement = cqz.GetStatement();
          EvdeFen.Sql.SqlTable table = statement.GetTable();
          m.SetAttr("query:table", table.GetName());
          EvdeFen.Sql.TableInfo info = null;
          // A failed lookup is fatal only for the JSONROWS format, where it is rethrown wrapped in
          // AzureConfigException. Otherwise info becomes null and the model branches below try
          // other names.
          try {
            info = TableLookup.F(context, table.GetName(), true);
          }
          catch (System.Exception ex) {
            if (StringUtil.IfEmpty(m.GetAttr("jsonformat"), "JSON").ToUpper().Equals("JSONROWS")) {
              throw new AzureConfigException(ex);
            }

            info = null;
          }

          String dataModel;
          bool isRelational;
          // A datamodel attribute on m overrides the DataModel connection property, and the
          // default is DOCUMENT. Only RELATIONAL, in any case, counts as relational.
          if (!StringUtil.IsNullOrEmpty(m.GetAttr("datamodel"))) {
            dataModel = StringUtil.IfEmpty(m.GetAttr("datamodel"), "DOCUMENT");
            isRelational = dataModel.ToUpper().Equals("RELATIONAL");
          }
          else {
            dataModel = StringUtil.IfEmpty(j.GetConnectionProperty("DataModel"), "DOCUMENT");
            isRelational = dataModel.ToUpper().Equals("RELATIONAL");
          }

          String flattenMode = BaseJsonOperation.k(m, null);
          if (StringUtil.IfEmpty(m.GetAttr("jsonformat"), "JSON").ToUpper().Equals("JSONROWS")) {
            m.SetAttr("columnspath", info.GetExtraInfo("columnspath"));
            m.SetAttr("columnnamepath", info.GetExtraInfo("columnnamepath"));
            m.SetAttr("rowspath", info.GetExtraInfo("rowspath"));
            m.SetAttr("rowvaluepath", info.GetExtraInfo("rowvaluepath"));
            // When the table info gives no columnspath, each jsonpath part is sorted by its
            // prefix, and the prefix is removed. For example, "column:$.cols;row:$.rows" sets
            // columnspath to $.cols and rowspath to $.rows. A part with no known prefix becomes
            // rowspath, and a later part overwrites an earlier one with the same target.
            if (StringUtil.IsNullOrEmpty(m.GetAttr("columnspath"))) {
              String[] parts = StringUtil.wU(m.GetAttr("jsonpath"), true, ";");
              if (parts != null) {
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

            }

          }
          else {
            if (isRelational) {
              String parentName = "";
              String childName = "";
              String remainder = "";
              String middle = "";
              // For "a.b.c": childName is "c", parentName is "a", remainder is "b.c" and middle is
              // "b". For "a.b", middle stays empty. A name with no dot after its first character
              // leaves all four empty.
              int lastDot = table.GetName().LastIndexOf('.');
              if (lastDot > 0) {
                childName = table.GetName().Substring(lastDot + 1);
                int firstDot = table.GetName().IndexOf('.');
                parentName = table.GetName().Substring(0, firstDot);
                remainder = table.GetName().Substring(firstDot + 1);
                if (firstDot < lastDot) {
                  middle = table.GetName().Substring(firstDot + 1, lastDot - firstDot - 1);
                }

              }

              String jsonPath = null;
              String parentTableName = null;
              String parentTablePath = null;
              // Errors here are swallowed and leave jsonPath null. If the child's jsonpath ends
              // with the child name, the table is treated as standalone: parentName and remainder
              // are cleared, so the else branch below runs.
              try {
                if (!StringUtil.IsNullOrEmpty(childName)) {
                  info = TableLookup.F(context, childName, false);
                }

                jsonPath = info.GetExtraInfo("jsonpath");
                parentTableName = info.GetExtraInfo("parenttablename");
                parentTablePath = info.GetExtraInfo("parenttablepath");
                if (jsonPath != null && !StringUtil.IsNullOrEmpty(childName) && jsonPath.EndsWith(childName)) {
                  parentName = "";
                  remainder = "";
                }

              }
              catch (System.Exception) {
              }

              // Vertical flattening is used only when a parent name remains and the child gave no
              // jsonpath. The path is taken from the parent's info, then from m, and otherwise an
              // error is thrown.
              if (!StringUtil.IsNullOrEmpty(parentName) && StringUtil.IsNullOrEmpty(jsonPath)) {
                try {
                  info = TableLookup.F(context, parentName, false);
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

                String parentPath = BaseJsonOperation.s(m, jsonPath, flattenMode, parentName, remainder, dataModel);
                // For "a.b.c", the parent path returned by s gets ".b" appended; with no middle it
                // is used as is.
                m.SetAttr("parenttablepath", StringUtil.IsNullOrEmpty(middle) ? parentPath : parentPath + "." + middle);
              }
              else {
                // The standalone case: parenttablename and parenttablepath are copied from the
                // child's info only when present, and the result of s is not used.
                if (StringUtil.IsNullOrEmpty(jsonPath)) {
                  jsonPath = m.GetAttr("jsonpath");
                }

                if (!StringUtil.IsNullOrEmpty(parentTableName)) {
                  m.SetAttr("parenttablename", parentTableName);
                }

                if (!StringUtil.IsNullOrEmpty(parentTablePath)) {
                  m.SetAttr("parenttablepath", parentTablePath);
                }

                BaseJsonOperation.s(m, jsonPath, flattenMode, parentName, remainder, dataModel);
              }

            }
            else {
              String parentName = "";
              String remainder = "";
              // For "a.b.c", parentName is "a" and remainder is "b.c". With no parent name, the
              // earlier info is reused, and a null info throws inside the try.
              int dot = table.GetName().IndexOf('.');
              if (dot > 0) {
                parentName = table.GetName().Substring(0, dot);
                remainder = table.GetName().Substring(dot + 1);
              }

              bool tableFound = false;
              String jsonPath = null;
              try {
                if (!StringUtil.IsNullOrEmpty(parentName)) {
                  info = TableLookup.F(context, parentName, false);
                }

                jsonPath = info.GetExtraInfo("jsonpath");
                // This is reached only when the lookup and GetExtraInfo both succeed.
                tableFound = true;
              }
              catch (System.Exception) {
              }

              if (StringUtil.IsNullOrEmpty(jsonPath)) {
                jsonPath = m.GetAttr("jsonpath");
              }

              // For a dotted name, the first check fails when the parent was not found and no
              // jsonpath exists anywhere. The second fails when the parent was found but neither
              // its info nor m gives a jsonpath.
              if (!StringUtil.IsNullOrEmpty(parentName)) {
                if (!tableFound && StringUtil.IsNullOrEmpty(jsonPath)) {
                  throw new RSSBus.RSBException("JSONGet", "Invalid vertical table specified for the provided JSONPaths.  The vertical table must start with the last element in the JSONPath.");
                }

                if (StringUtil.IsNullOrEmpty(jsonPath)) {
                  throw new RSSBus.RSBException("JSONGet", "Vertically flattening tables defined in RSD files is not permitted.  A JSONPath must be specified to vertically flatten this table.");
                }

              }

              BaseJsonOperation.s(m, jsonPath, flattenMode, parentName, remainder, dataModel);
            }

          }

          ArnPairList<String> selectedColumns = new ArnPairList<String>();
          // For SELECT only, columns whose name has a '.' after the first character are collected.
          // For example, "a.b" is kept and "a" is not.
          if (cqz.GetStatementType() == EvdeFen.Sql.StatementType.SELECT) {
            EvdeFen.Sql.SqlSelectStatement select = (EvdeFen.Sql.SqlSelectStatement)cqz.GetSelect();
            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> selectColumns = select.GetColumns();
            foreach (EvdeFen.Sql.SqlColumn column in selectColumns) {
              if (column.GetColumnName().IndexOf('.') > 0) {
                selectedColumns.Add(column.GetColumnName());
              }

            }

          }

          EvdeFen.Sql.ColumnInfo[] columns = TableLookup.l(j, table.GetCatalog(), table.GetSchema(), table.GetName());
          columnSet = new ColumnSet(columns);
          bool isWrite = cqz.GetStatementType() == EvdeFen.Sql.StatementType.INSERT || cqz.GetStatementType() == EvdeFen.Sql.StatementType.UPDATE || cqz.GetStatementType() == EvdeFen.Sql.StatementType.UPSERT || cqz.GetStatementType() == EvdeFen.Sql.StatementType.DELETE;
          affectedRowsPushed = !isWrite;
          this.r(this.i, selectedColumns, columnSet, m, this);
          if (!affectedRowsPushed) {
            this.i.SetOutput("@affectedrows", "1");
            this.i.PushItem();
          }

        }

      }

    }
    else {
      e = entry.S;
      if (e.HasNext()) {
        P(m, StringUtil.ParseInt(m.GetAttr("pagesize"), 1000));
      }
      else {
        // When the stored entry is exhausted, the operation saved under "getop" is handed to q, if
        // there is one.
        OperationState state = (OperationState)store.jp("getop");
        if (state != null && state.Operation != null) {
          q(state.Operation);
        }

      }

    }

  }

  public void FireItem(RSSBus.RSBItem item) {
    // With paging on and f set, an item goes to f.U only when f.a accepts it, and it is never
    // pushed from here. If f is null, the normal push below runs.
    if (this.G) {
      if (this.f != null) {
        if (this.f.a(item)) {
          this.f.U(item);
        }

        return;

      }

    }

    if (!this.affectedRowsPushed) {
      String affectedRows = item.GetAttr("@affectedrows");
      // If the reader already set @affectedrows, this item is taken as the count row and only the
      // flag is set.
      if (StringUtil.IsNullOrEmpty(affectedRows)) {
        // The copy keeps the row's values, and the vector flag is kept, because the output item is
        // about to be cleared.
        RSSBus.RSBItem copy = this.i.CreateItem();
        if (item.IsVectorItem()) {
          copy.UseVectorItem(true);
        }

        StringUtil.wK(item, copy, false);
        // The row is the output item itself (the readers fill it): empty it, so the count row
        // holds the count alone and the row goes out once.
        this.i.GetOutputItem().ClearAttrs(null);
        this.i.SetOutput("@affectedrows", "1");
        this.i.PushItem();
        // Restoring the copy puts the row back into the output item for the push at the end.
        StringUtil.wK(copy, this.i.GetOutputItem(), false);
      }

      // This is set in both cases, so later rows skip straight to PushItem.
      this.affectedRowsPushed = true;
    }

    this.i.PushItem();
  }

}
}
