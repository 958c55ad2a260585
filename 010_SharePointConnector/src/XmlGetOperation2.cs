/*
 * Infers a table schema from XML. Exec stores a new ErrorReporter in G and configures it with page
 * size, path delimiter and repeat elements, runs the inherited base.q, and then emits one schema
 * row per discovered column. InferColumnTypes receives batches of rows: it takes column names from
 * the first row, marks multi-valued columns as delimited strings, and lets ColumnTypeDetector
 * settle each column's type, stopping after RowScanDepth rows. After processing, the collected
 * result code and error message are checked before popTypes emits each column's name, type, size
 * and an xpath.
 */
using System;

namespace SharePointConnector {
  internal class XmlGetOperation2 : ProcessingBase, RSSBus.RSBOperation, IAuthCallback {
    public string Info() {
      var info = "";

      return info;
    }

    /// <summary>
    /// Steps must run in this order: configure G, run base.q, rethrow any J, check the collected
    /// result code, and finally emit the schema rows.
    /// </summary>
    public void Exec(RSSBus.RSBContext ctxt) {
      string typDetScheme = StringUtil.IfEmpty(ctxt.GetInput("TypeDetectionScheme"), "rowscan");
      this.UseRowScan = StringUtil.EqualsIgnoreCase(typDetScheme, "rowscan");
      // The page size is capped at the scan depth: with RowScanDepth 100 and PageSize 1000, pages
      // hold 100 rows.
      this.RowScanDepth = StringUtil.ParseInt(ctxt.GetInput("RowScanDepth"), 100);
      int fetchSize = StringUtil.ParseInt(ctxt.GetInput("PageSize"), 1000);
      if (this.RowScanDepth < fetchSize) {
        fetchSize = this.RowScanDepth;
      }
      // Only the first character of pathdelimiter is kept, and the default is "|".
      PathDelimiter = StringUtil.IfEmpty(ctxt.GetInput("pathdelimiter"), "|").Substring(0,1);
      this.G = new ErrorReporter(ctxt);
      this.G.qU(this);
      this.G.qK(fetchSize);
      this.G.t(true);
      this.G.b(false);
      this.G.qH(false);
      this.G.qA(PathDelimiter[0]);
      this.G.P(true);
      this.G.c(true);

      HeaderMap jcols = new HeaderMap();

      // Result code paths are mapped to fixed names, and after processing their first values are
      // read back from G's results.
      if (!StringUtil.IsNullOrEmpty(ctxt.GetInput("resultcodexpath"))) {
        jcols.D(ctxt.GetInput("resultcodexpath"), "resultcodexpath");
      }
      if (!StringUtil.IsNullOrEmpty(ctxt.GetInput("resultsuccesscode"))) {
        jcols.D(ctxt.GetInput("resultsuccesscode"), "resultsuccesscode");
      }
      if (!StringUtil.IsNullOrEmpty(ctxt.GetInput("errormsgxpath"))) {
        jcols.D(ctxt.GetInput("errormsgxpath"), "errormsgxpath");
      }
      ItemList2<string> repeatelements = new ItemList2<string>();
      for(int j = 0; j < ctxt.GetInputItem().GetAttrCount("repeatelement"); j++) {
        repeatelements.Add(ctxt.GetInput("repeatelement", j));
      }

      this.G.n(StringUtil.ToBool(ctxt.GetInput("indexparentnodes"), true));

      ItemList2<string> subrepeatelements = new ItemList2<string>();
      for(int l = 0; l < ctxt.GetInputItem().GetAttrCount("subrepeatelement"); l++) {
        subrepeatelements.Add(ctxt.GetInput("subrepeatelement", l));
      }
      this.G.qx(subrepeatelements);

      this.G.U(jcols, repeatelements, StringUtil.ToBool(ctxt.GetInput("getallrepeatelementtags"), true));

      base.q(ctxt);
      if (J != null) {
        throw J;
      }

      var results = this.G.p();
      if (results.ContainsKey("resultcodexpath")) {
        // The first collected result code is compared with resultsuccesscode ignoring case; a
        // mismatch, or an error message with no result code, throws the first errormsgxpath value.
        if (!results.X("resultcodexpath").s(0).ToLower().Equals(ctxt.GetInput("resultsuccesscode").ToLower())) {
          throw new RSSBus.RSBException("XMLGetOps", results.X("errormsgxpath").s(0));
        }
      } else if (results.ContainsKey("errormsgxpath")) {
        throw new RSSBus.RSBException("XMLGetOps", results.X("errormsgxpath").s(0));
      }
      // Schema rows are emitted only when at least one row was scanned and column names were
      // recorded.
      if (ColumnNames != null) {
        popTypes(ctxt);
      }
    }

    public void OnStart(RSSBus.RSBContext ctxt) {
    }

    /// <summary>
    /// Once ScanComplete is set, later batches are ignored. With RowScanDepth 100, the 101st row
    /// sets it and breaks before being scanned; a depth of zero or less scans every row.
    /// </summary>
    public void InferColumnTypes(ItemList2<RSSBus.RSBItem> rows) {
      if (ScanComplete) {
        return;
      }

      using (ItemEnumerator<RSSBus.RSBItem> iter = rows.c()) {
        while (iter.MoveNext()) {
          RSSBus.RSBItem item = iter.Current;
          ScannedRowCount++;
          if (RowScanDepth > 0 && (ScannedRowCount > RowScanDepth)) {
            ScanComplete = true;
            M();
            break;
          }

          // Column names come from the first row's key index and are placed at their index
          // positions, and later rows are read by those same positions.
          if (ColumnNames == null) {
            // map first occurance
            ColumnNames = new string[((HeaderMap)item.GetKeyIndex()).D()];
            KeyEnumerator keyiter = StringUtil.TQ((HeaderMap)item.GetKeyIndex());
            while(keyiter.mi()) {
              string key = (string)keyiter.mB();
              ColumnNames[(int)((HeaderMap)item.GetKeyIndex()).w(key)] = key;
            }
          }
          int j;
          for (j=0;j<ColumnNames.Length;j++) {
            // A column with more than one value in any row is forced to string and recorded in
            // ColumnIndexes, which popTypes reports as delimited.
            if (item.GetAttrCount(j) > 1) {
              if (!ColumnIndexes.ContainsKey(ColumnNames[j])) {
                ColumnIndexes.Wu(ColumnNames[j], j);
              }
              ColumnTypes.O(ColumnNames[j], "string");
            }

            string value = item.GetAttr(j, 0);
            bool b_wasblob = false;
            // Surrounding quotes are removed before detection unless the column is already string;
            // for example, "\"42\"" is checked as 42.
            if ((value != null) && (!ColumnTypes.M(ColumnNames[j]).Equals("string"))) {
              int u_len = value.Length;
              if ((u_len > 0) && (value[0] == '\"') && (value[u_len - 1] == '\"')) {
                value = StringSlicer.F(value, 1, u_len - 1);
                b_wasblob = true;
              }
            }
            string colType = ColumnTypes.M(ColumnNames[j], value);
            bool colTypeIsNumericOrBoolean = colType.Equals("integer") || colType.Equals("long") || colType.Equals("double") 
              || colType.Equals("boolean");
            // A quoted value that detects as a number or boolean forces the column to string, and
            // with row scanning off every column becomes string.
            if (!UseRowScan || (b_wasblob && colTypeIsNumericOrBoolean)) {
              ColumnTypes.O(ColumnNames[j], "string");
            }
          }
        }
      }
    }

    /// <summary>
    /// Emits one schema row per column and clears the output item for each so that no attribute
    /// carries over from the previous column.
    /// </summary>
    private void popTypes(RSSBus.RSBContext ctxt) {
      // Column names are sorted by default; sorttablecolumnsordinal selects ordinal ordering.
      if (StringUtil.ToBool(ctxt.GetInput("sorttablecolumns"), true)) {
        bool sortOrdinal = StringUtil.ToBool(ctxt.GetInput("sorttablecolumnsordinal"), false);
        ColumnNames = StringUtil.JI(ColumnNames, sortOrdinal);
      }

      for (int j = 0 ; j < ColumnNames.Length ; j++) {
        ctxt.GetOutputItem().ClearAttrs("*");
        ctxt.SetOutput("ColumnName", makeCleanColName(ColumnNames[j]));
        ctxt.SetOutput("TableName", ctxt.GetInput("TableName"));
        ctxt.SetOutput("IsKey", "false");

        string type = ColumnTypes.M(ColumnNames[j]);
        string colSizeOrPrecision = "NumericPrecision";
        // Currency is reported as decimal. Decimal, boolean, date and datetime get no size; string
        // gets ColumnSize; other types get NumericPrecision from the detector.
        if (type.Equals("currency")) {
          type = "decimal";
        }
        if (type.Equals("decimal")) {
          colSizeOrPrecision = null;
        }
        ctxt.SetOutput("DataTypeName", type);
        if (type.Equals("string")) {
          colSizeOrPrecision = "ColumnSize";
        } else if (type.Equals("boolean") || type.Equals("date") || type.Equals("datetime")) {
          colSizeOrPrecision = null;
        }
        if (colSizeOrPrecision != null) {
          ctxt.SetOutput(colSizeOrPrecision, "" + ColumnTypes.U(ColumnNames[j]));
        }
        ctxt.SetOutput("Required", "false");
        ctxt.SetOutput("IsReadOnly", "false");
        ctxt.SetOutput("Description", "This is a generated column, no description is available.");
        ctxt.SetOutput("other:xPath", getXpathForPath(ColumnNames[j]));
        if (ColumnIndexes.ContainsKey(ColumnNames[j])) {
          ctxt.SetOutput("other:valueFormat", "delimited");
        }

        ctxt.SetOutput("@isschema", "true");
        ctxt.PushItem();
      }
    }

    /// <summary>
    /// Removes one leading delimiter and turns the remaining delimiters into underscores before
    /// passing the result to StringUtil.xk; with "|", "|a|b" becomes "a_b" first.
    /// </summary>
    private string makeCleanColName(string val) {
      if (val.StartsWith(PathDelimiter)) {
        val = StringSlicer.P(val, PathDelimiter.Length);
      }
      val = StringUtil.wI(val, PathDelimiter, "_");
      string cleanName = StringUtil.xk(val);
      return cleanName;
    }

    /// <summary>
    /// Paths without a dot just turn delimiters into slashes, so "a|b" gives "a/b". Otherwise each
    /// part is rebuilt: parts containing a dot are quoted as ['part'], and parts passing
    /// StringUtil.Tv are wrapped in brackets.
    /// </summary>
    private string getXpathForPath(string thepath) {
      if (thepath.IndexOf('.') >= 0) {
        PathBuilder sb = new PathBuilder();
        string[] parts = StringUtil.Split(thepath, PathDelimiter);
        int j;
        for (j=0 ; j<parts.Length ; j++) {
          if (parts[j].IndexOf('.') >= 0) {
            sb.mA("['").mA(parts[j]).mA("']");
          } else if (StringUtil.Tv(parts[j])) {
            sb.mA("[").mA(parts[j]).mA("]");
          } else {
            sb.mA(parts[j]);
          }
          if (j < parts.Length - 1) {
            sb.mA("/");
          }
        }
        return sb.ToString();
      }
      return StringUtil.wI(thepath, PathDelimiter, "/");
    }

    internal string PathDelimiter = "|";
    internal bool UseRowScan = true;
    internal int RowScanDepth = 0;

    /// <summary>
    /// Tracks the detected type of each column by name across every scanned batch.
    /// </summary>
    internal ColumnTypeDetector ColumnTypes = new ColumnTypeDetector(ParserConfig.U());
    /// <summary>
    /// Keeps the names of multi-valued columns; the stored index is not read back here.
    /// </summary>
    internal KeyValueMap<string, int> ColumnIndexes = new KeyValueMap<string, int>();
    internal int ScannedRowCount = 0;
    internal bool ScanComplete = false;
    internal string[] ColumnNames = null;
  }
}
