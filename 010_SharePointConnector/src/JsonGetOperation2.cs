/*
 * Configures and runs a JSON read over one or more URIs. Exec turns context inputs into parser
 * settings and builds either a StreamColumnsParser for JSONROWS or a JsonRowReader for JSON or
 * LDJSON. It then calls the inherited ExecuteRequest once per uri input. The parser calls back
 * into this class for each row, and finishRow checks the first row for an error result, adds
 * paging, header, cookie, resource, reflected and currency values, and pushes the row. With
 * pusherrorsinresultset, failures for each URI are collected in FailedUris and FailureMessages
 * instead of being thrown, and saved index state can be read from and written to the session
 * store.
 */
using System;
using EvdeFen.Sql;

namespace SharePointConnector {
  /// <summary>
  /// Acts both as the request runner inherited from DataRequestBase and as the event sink that
  /// receives each parsed row.
  /// </summary>
  internal class JsonGetOperation2 : DataRequestBase, RSSBus.RSBOperation, IJsonOperation, IJsonEventSink {
    internal RSSBus.RSBContext Context;
    internal ItemList2<string> CurrencyColumns;
    internal ILogger Logger;
    
    public string Info() {
      var info = "";

      return info;
    }

    public void Exec(RSSBus.RSBContext ctxt) {
      this.Context = ctxt;
      Logger = ((IDataConnection)Context.GetObject("connection")).GetLogger();

      // When parsedata is false, no parser is built and only the first uri is downloaded, so
      // ExecuteRequest falls back to its buffer-watcher handler.
      bool b_parseData = StringUtil.ToBool(ctxt.GetInput("parsedata"), true);
      if (!b_parseData) {
        ExecuteRequest(ctxt, ctxt.GetInput("uri", 0));
        return;
      }
      
      bool b_doIndexing = StringUtil.ToBool(ctxt.GetInput("pageidcolumns"), false);
      this.PushErrorsInResultSet = StringUtil.ToBool(ctxt.GetInput("pusherrorsinresultset"), false);
      this.IncludeResourceColumns = StringUtil.ToBool(ctxt.GetInput("includeresourcecolumns"), false);

      JsonIndexState lastExecuted = null;
      SessionStore store = null;
      // With pageidcolumns on, index state saved by an earlier execution is loaded from the state
      // store and later passed to the JsonRowReader.
      if (b_doIndexing) {
        store = (SessionStore)ctxt.GetObject("statestore");
        lastExecuted = (JsonIndexState)store.jp("jsonsavedindexes");
      }
      int responseHeaderNum = ctxt.GetInputCount("pushresponseheader");
      if (responseHeaderNum > 0) {
        this.PushResponseHeaders = new string[responseHeaderNum];
        for (int l = 0; l < responseHeaderNum; l++) {
          // Lower-cased to match the keys that HeaderCapturingResponse stores; cookie names below
          // keep their case because cookies are stored as received.
          string responseheaderName = ctxt.GetInput("pushresponseheader", l).ToLower();
          this.PushResponseHeaders[l] = responseheaderName;
        }
      }
      int pushCookieNum = ctxt.GetInputCount("pushresponsecookie");
      if (pushCookieNum > 0) {
        PushResponseCookies = new string[pushCookieNum];
        for (int l = 0; l < pushCookieNum; l++) {
          string sCookie = ctxt.GetInput("pushresponsecookie", l);
          PushResponseCookies[l] = sCookie;
        }
      }
      PushRowsNext = StringUtil.ToBool(ctxt.GetInput("pushrowsnext"), false);

      string parentTablePath = ctxt.GetInput("parenttablepath");
      // Any collectionmode other than PUSHEACHENTRY, compared case-insensitively, keeps the
      // delimited default.
      int eventSkipLevel = JsonItemParser.DelimitedCollection;
      string collectionMode = StringUtil.IfEmpty(ctxt.GetInput("collectionmode"), "DELIMITED");
      if (collectionMode.ToUpper().Equals("PUSHEACHENTRY")) {
        eventSkipLevel = JsonItemParser.PushEachEntry;
      }

      HeaderMap jj_mappings = new HeaderMap();
      // Paths and names are paired by position, so the two counts must match.
      if (ctxt.GetInputCount("elementmappath") != ctxt.GetInputCount("elementmapname")) {
        throw new RSSBus.RSBException("JSONGetOps", "You must specify an elementmappath for each elementmapname, and vice versa.");
      }
      for (int l = 0 ; l < ctxt.GetInputItem().GetAttrCount("elementmappath") ; l++) {
        jj_mappings.D(ctxt.GetInput("elementmappath", l), ctxt.GetInput("elementmapname", l));
      }

      // Each path is mapped to a fixed column name, so its value appears under that name where
      // finishRow and ValidateResult look for it.
      if (!StringUtil.IsNullOrEmpty(ctxt.GetInput("resultcodexpath"))) {
        jj_mappings.D(ctxt.GetInput("resultcodexpath"), "resultcodexpath");
      }
      if (!StringUtil.IsNullOrEmpty(ctxt.GetInput("resultsuccesscode"))) {
        jj_mappings.D(ctxt.GetInput("resultsuccesscode"), "resultsuccesscode");
      }
      if (!StringUtil.IsNullOrEmpty(ctxt.GetInput("errormsgxpath"))) {
        jj_mappings.D(ctxt.GetInput("errormsgxpath"), "errormsgxpath");
      }
    
      if (ctxt.GetInputCount("reflectedelementname") > 0) {
        if (ctxt.GetInputCount("reflectedelementname") != ctxt.GetInputCount("reflectedelementvalue")) {
          throw new RSSBus.RSBException("JSONGetOps", "You must specify an reflectedelementvalue for each reflectedelementname, and vice versa.");
        }
        int scalarVals = ctxt.GetInputItem().GetAttrCount("reflectedelementname");
        ReflectedElementNames = new string[scalarVals];
        ReflectedElementValues = new string[scalarVals];
        for (int l = 0; l < scalarVals; l++) {
          ReflectedElementNames[l] = ctxt.GetInput("reflectedelementname", l);
          ReflectedElementValues[l] = ctxt.GetInput("reflectedelementvalue", l);
        }
      }

      // The list is created only when a currencyname is given; finishRow skips currency handling
      // while it is null.
      for (int l = 0 ; l < ctxt.GetInputItem().GetAttrCount("currencyname") ; l++) { 
          if (CurrencyColumns == null) {
            CurrencyColumns = new ItemList2<string>();
          }
          CurrencyColumns.Add(ctxt.GetInput("currencyname", l));
      }

      int jsonFormat = 0;
      // Format names are matched case-insensitively because of ToUpper, and the default is JSON:
      // JSON gives 0, JSONROWS gives 1 and LDJSON gives 2.
      System.String format = StringUtil.IfEmpty(ctxt.GetInput("JSONFormat"), "JSON").ToUpper();
      if (format.Equals("JSON")) {
        jsonFormat = 0;
      }
      else if (format.Equals("JSONROWS")) {
        jsonFormat = 1;
      }
      else if (format.Equals("LDJSON")) {
        jsonFormat = 2;
      }
      else {
        throw new RSSBus.RSBException("JSONStreamTableColumnsParser", "Invalid JSONFormat specified: " + format);
      }

      // JSONROWS reads a column list and row values from separate paths, with rowcolumnmap names
      // and aliases paired by position.
      if (jsonFormat == 1) {
        StreamParser = new StreamColumnsParser(ctxt);
        StreamParser.g((IJsonEventSink)this);
        StreamParser.q(jj_mappings);
        StreamParser.M(ctxt.GetInput("columnspath"));
        StreamParser.r(ctxt.GetInput("columnnamepath"));
        StreamParser.O(ctxt.GetInput("rowvaluepath"));
        StreamParser.h(ctxt.GetInput("rowspath"));
        StreamParser.SS(false);
        StreamParser.t(StringUtil.IfEmpty(ctxt.GetInput("qualifycolumns"), "none"));
        StreamParser.z(StringUtil.ParseInt(ctxt.GetInput("dropprefixcount"), 0));
        StreamParser.SP(StringUtil.ParseInt(ctxt.GetInput("flattenrowlimit"), 0));
        HeaderMap flattenmappings = new HeaderMap();
        if (ctxt.GetInputCount("rowcolumnmapname") != ctxt.GetInputCount("rowcolumnmapalias")) {
          throw new RSSBus.RSBException("JSONGetOps", "You must specify an rowcolumnmapname for each rowcolumnmapalias, and vice versa.");
        }
        for (int l = 0 ; l < ctxt.GetInputItem().GetAttrCount("rowcolumnmapname") ; l++) {
          flattenmappings.D(ctxt.GetInput("rowcolumnmapname", l), ctxt.GetInput("rowcolumnmapalias", l));
        }
        StreamParser.n(flattenmappings);
        StreamParser.P();
      } else {
        Parser = new JsonRowReader(ctxt);
        Parser.b(this);
        Parser.a(StringUtil.ToBool(ctxt.GetInput("getallrepeatelementtags"), false));
        Parser.J(eventSkipLevel);
        // Only the first character of pathdelimiter is used.
        Parser.t(StringUtil.IfEmpty(ctxt.GetInput("pathdelimiter"), ".")[0]);
        Parser.a(StringUtil.IfEmpty(ctxt.GetInput("acceptcontenttype"), ""));
        Parser.k(StringUtil.IfEmpty(ctxt.GetInput("valuedelimiter"), ","));
        Parser.U(StringUtil.IfEmpty(ctxt.GetInput("qualifycolumns"), "none"));
        Parser.O(StringUtil.ParseInt(ctxt.GetInput("dropprefixcount"), 0));
        Parser.s(StringUtil.ParseInt(ctxt.GetInput("flattenrowlimit"), 0));
        Parser.n(StringUtil.ToBool(ctxt.GetInput("pushoutervaluerow"), false));
        Parser.WM(StringUtil.ToBool(ctxt.GetInput("pushrowsfornullrepeat"), true));
        ((JsonRowReader)Parser).r(StringUtil.IfEmpty(ctxt.GetInput("datamodel"), ""));
        ((JsonRowReader)Parser).e(false);
        ((JsonRowReader)Parser).g(false);
        ((JsonRowReader)Parser).P(StringUtil.ToBool(ctxt.GetInput("pushkeycolumn"), true));
        ((JsonRowReader)Parser).h(StringUtil.IfEmpty(ctxt.GetInput("keycolumnname"), ""));
        ((JsonRowReader)Parser).a(StringUtil.IfEmpty(ctxt.GetInput("keycolumntabledelimiter"), ":"));
        ((JsonRowReader)Parser).k(StringUtil.IfEmpty(ctxt.GetInput("parenttablename"), ""));
        ((IParserContext)(JsonRowReader)Parser).n(parentTablePath);
        if (jsonFormat == 2) {
          Parser.h("LDJSON");
        }
        // Restores the index snapshot loaded from the state store, so the JsonRowReader continues
        // from the earlier execution's indexes.
        if (lastExecuted != null) {
          ((JsonRowReader)Parser).b(lastExecuted.SavedIndexes);
        }
        if (!StringUtil.IsNullOrEmpty(ctxt.GetInput("errormsgxpath"))) {
          ((JsonRowReader)Parser).M(true);
        }
        HeaderMap mapping_repeattables = new HeaderMap();
        if (ctxt.GetInputCount("repeatnameelementmappath") != ctxt.GetInputCount("repeatnameelementmapname")) {
          throw new RSSBus.RSBException("JSONGetOps", "You must specify an repeatnameelementmappath for each repeatnameelementmapname, and vice versa.");
        }
        for (int l = 0 ; l < ctxt.GetInputItem().GetAttrCount("repeatnameelementmappath") ; l++) {
          mapping_repeattables.D(ctxt.GetInput("repeatnameelementmappath", l), ctxt.GetInput("repeatnameelementmapname", l));
        }
        ItemList2<string> repeatelements = new ItemList2<string>();
        for(int j = 0; j < ctxt.GetInputItem().GetAttrCount("repeatelement"); j++) {
          repeatelements.Add(ctxt.GetInput("repeatelement", j));
        }
        // The parent table path is also treated as a repeat element.
        if (!StringUtil.IsNullOrEmpty(parentTablePath)) {
          repeatelements.Add(parentTablePath);
        }
        Parser.xQ(jj_mappings);
        Parser.P(mapping_repeattables);
        Parser.xC(repeatelements);
      }

      // Cleared on each Exec so that failures from an earlier run are not reported again.
      FailedUris.Clear();
      FailureMessages.Clear();

      int uricount = ctxt.GetInputCount("uri");
      // With several URIs, ExecuteRequest skips per-URI validation, and one ValidateResult runs in
      // the finally block after the loop.
      if (uricount > 1) {
        AutoValidate = false;
      }
      try {
        for (int l = 0 ; l < uricount; l++) {
          try {
            if (Parser != null) {
              Parser.F();
            }
            // Set before the download so that rows pushed while it runs carry this URI in the
            // resource column.
            CurrentUri = ctxt.GetInput("uri", l);
            if (Logger != null) {
              Logger.Log(2, "[JSON] ", "Reading JSON file at " + CurrentUri);
            }
            ExecuteRequest(ctxt, CurrentUri);
            // Errors that ExecuteRequest only stored (not threw) are recorded against this URI and
            // cleared, so the next URI still runs.
            if (PushErrorsInResultSet && (PendingError != null)) {
              FailedUris.Add(CurrentUri);
              FailureMessages.Add(PendingError.GetMessage());
              PendingError = null;
            }
          } catch (RSSBus.RSBException rssex) {
            if (PushErrorsInResultSet) {
              FailedUris.Add(CurrentUri);
              FailureMessages.Add(rssex.GetMessage());
              PendingError = null;
            } else {
              throw rssex;
            }
          }
        }
      } finally {
        // Runs even when a URI throws, so the parser is finished on every path; any error it finds
        // is kept in PendingError.
        ValidateResult();
      }

      if (PendingError != null) {
        throw PendingError;
      }

      // Saves the reader's current indexes only when indexing was requested and a JsonRowReader
      // exists.
      if ((store != null) && (Parser != null)) {
        lastExecuted = new JsonIndexState();
        lastExecuted.SavedIndexes = ((JsonRowReader)Parser).v();
        store.Af("jsonsavedindexes", lastExecuted);
      }
    }

    /// <summary>
    /// Forwards the interface callback to the same row handling as OnRowOutput.
    /// </summary>
    void IJsonOperation.xH(RSSBus.RSBContext ctxt) { OnRowOutput(ctxt); }

    public void OnRowOutput(RSSBus.RSBContext ctxt) {
      finishRow(ctxt);
    }

    public void OnRowSkipped(RSSBus.RSBContext ctxt) {
    }

    public void OnRowComplete(RSSBus.RSBContext ctxt) {
      finishRow(ctxt);
    }

    /// <summary>
    /// Each parsed row goes through here once, and ItemCount rises by one per row across every URI
    /// this instance reads.
    /// </summary>
    private void finishRow(RSSBus.RSBContext ctxt) {
      ++ItemCount;
      RSSBus.RSBItem item = ctxt.GetOutputItem();
      // Only the first row is checked. Its result code must equal resultsuccesscode ignoring case:
      // "error" against "OK" throws with the row's errormsgxpath value. A row that has an error
      // message but no result code also throws.
      if (ItemCount == 1) {
        if (item.GetKeyIndex().ContainsKey("resultcodexpath")) {
          if (!item.GetAttr("resultcodexpath", 0).ToLower().Equals(ctxt.GetInput("resultsuccesscode").ToLower())) {
            throw new RSSBus.RSBException("JSONGetOps", item.GetAttr("errormsgxpath", 0));
          }
        } else if (item.GetKeyIndex().ContainsKey("errormsgxpath")) {
          throw new RSSBus.RSBException("JSONGetOps", item.GetAttr("errormsgxpath", 0));
        }
      }

      if (PushRowsNext) {
        // rows@next carries the running row count, so the third row pushed gets "3".
        item.SetAttr("rows@next", StringUtil.xg(ItemCount));
      }

      if ((PushResponseHeaders != null) && (ResponseHandler != null)) {
        KeyValueMap<string, string> headers = ResponseHandler.GetHeaders();
        foreach (string hdr in this.PushResponseHeaders) {
          // Values come from the header map, keyed by the lower-cased names that Exec stored.
          item.SetAttr("header:" + hdr, headers.X(hdr));
        }
      }

      if ((PushResponseCookies != null) && (ResponseHandler != null)) {
        KeyValueMap<string, string> cooks = ResponseHandler.GetCookies();
        foreach (string cook in PushResponseCookies) {
          item.SetAttr("cookie:" + cook, cooks.X(cook));
        }
      }   

      if (IncludeResourceColumns) {
        item.SetAttr(JsonStreamTableColumnsParser.ResourceUriColumn.ToLower(), CurrentUri);
      }

      // The first row sets each reflected value by name and caches its attribute position. Later
      // rows write by those cached positions, so their attribute order must match the first row's.
      // For example, names a and b cached at 4 and 5 are written at 4 and 5 on row two.
      if (ReflectedElementValues != null) {
        if (ItemCount == 1) {
          ReflectedAttrIndexes = new int[ReflectedElementValues.Length];
          for (int k = 0; k < ReflectedElementNames.Length; k++) {
              item.SetAttr(ReflectedElementNames[k], ReflectedElementValues[k]);
              ReflectedAttrIndexes[k] = item.GetAttrIndex(ReflectedElementNames[k]);
          }
        }
        else {
            ReflectedElementNames = null;
            for (int k = 0; k < ReflectedElementValues.Length; k++) {
              item.SetAttr(ReflectedAttrIndexes[k], ReflectedElementValues[k]);
            }
        }
      }
      
      // Non-empty values in each listed currency column are rewritten in place with StringUtil.YM;
      // empty or missing values are left as they are.
      if (CurrencyColumns != null) {
        using (ItemEnumerator<string> iter = CurrencyColumns.c()) {
          while (iter.MoveNext()) {
            string c;
            c = iter.Current;
            string v = item.GetAttr(c);
            if (!StringUtil.IsNullOrEmpty(v)) {
              v = StringUtil.YM(v);
              item.SetAttr(c, v);
            }
          }
        }
      }

      // Pushes the row only after every added column is set.
      ctxt.PushItem();
    }

    public ItemList2<string> GetFailedUris() {
      return FailedUris;
    }

    public ItemList2<string> GetFailureMessages() {
      return FailureMessages;
    }

    internal bool PushRowsNext = false;
    internal bool PushErrorsInResultSet = false;
    /// <summary>
    /// FailedUris and FailureMessages grow in step, so the same index gives a URI and its error
    /// message.
    /// </summary>
    internal ItemList2<string> FailedUris = new ItemList2<string>();
    internal ItemList2<string> FailureMessages = new ItemList2<string>();
    internal bool IncludeResourceColumns = false;
    internal string CurrentUri = null;
    internal string[] ReflectedElementNames = null;
    internal string[] ReflectedElementValues = null;
    internal int[] ReflectedAttrIndexes = null;
    internal string[] PushResponseHeaders = null;
    internal string[] PushResponseCookies = null;
    /// <summary>
    /// Never reset by Exec, so the first-row checks and rows@next count from the first row this
    /// instance ever handles.
    /// </summary>
    internal int ItemCount = 0;
  }

  /// <summary>
  /// Carries the JsonRowReader's index snapshot between executions through the session store under
  /// "jsonsavedindexes"; Release holds nothing to free.
  /// </summary>
  internal sealed class JsonIndexState : IDirectoryStore {
    public IndexSnapshot SavedIndexes;

    public void Release() {
    }
  }
}
