/*
 * Runs a query over a text source: it downloads delimited or fixed-width text from local, remote
 * or HTTP storage, turns fields into rows and pushes each row into the context as an output item.
 * Process fixes the order. Initialize builds the options, the writer and fresh counters. RunQuery
 * downloads the source and reads it through a StreamQueryRunner that has this object as its decode
 * sink. PushEmptyRow may then add a blank row before any error stored during parsing is thrown.
 * Write decodes bytes into text for the writer, and OnField and OnRowEnd collect fields into row.
 * The first usable line fixes the column map, through schema columns, a header line or configured
 * names.
 */
using System;

using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
  internal class TextQueryOperation : RSBOperation, IRowSource, IDecodeSink, IFieldSink, IOperationInfo
  {
    protected internal RSBContext Context;
    protected internal ConnectionInfo Connection;
    protected internal IRowWriter Writer;
    /// <summary>
    /// Set when the writer is closed or when the row limit has been passed.
    /// </summary>
    protected internal bool Finished = false;
    /// <summary>
    /// Exceptions from column setup or from pushing are kept here instead of being thrown out of
    /// OnRowEnd; Process rethrows them as RSBException 300.
    /// </summary>
    protected internal Exception Error = null;
    protected internal TextOptions Options; //options pertaining to the current connection.
    /// <summary>
    /// Holds the fields of the line being read. During setup it grows with each field; after setup
    /// it is filled by position.
    /// </summary>
    private ItemList row = null;
    /// <summary>
    /// Maps column names to positions in row and serves as the key index of every output item.
    /// </summary>
    private HeaderMap columns; //current columns
    /// <summary>
    /// True until the first counted line has gone through SetupColumns.
    /// </summary>
    private bool atStart;
    private bool[] numericColumns = null;
    private CharsetDecoder decoder = null;
    private String charset;
    private bool rowHasData = false;
    private IFileStore fileStore = null;
    /// <summary>
    /// Set only for HTTP and HTTPS sources, so that PushRow can copy response headers.
    /// </summary>
    private ResponseHeaderCollector responseHeaders = null;

    public void Exec(RSBContext context)
    {
      Context = context;
      this.Connection = ((ConnectionInfo) Context.GetObject("connection"));
      try
      {
        // RSBExceptions pass through unchanged; any other exception becomes RSBException 500
        // carrying the text from StringUtil.Td.
        new TextQueryRunner(this.Connection, this).jE();
      }
      catch (RSBException ex)
      {
        throw ex;
      }
      catch (Exception e)
      {
        throw new RSBException("500", StringUtil.Td(e));
      }
    }

    public void Process()
    {
      // Initialize must come first, because RunQuery uses Options and the writer it creates.
      Initialize();
      RunQuery();
      PushEmptyRow();
      if (!(Error == null))
      {
        throw new RSBException("300", StringUtil.Td(Error));
      }
    }

    public StringList<RSBItem> GetItems()
    {
      return null;
    }

    protected internal void RunQuery()
    {
      // Options.L picks the path. With it, the source is downloaded to a file and read back.
      // Without it, the store's handler is the writer and nothing is read back.
      bool hasUri = !(StringLengthHelper.O(Options.L) == 0);
      bool isTemp = false;
      String path = Options.L;
      ConnectionSettings settings = new ConnectionSettings(Context, Context.GetInputItem());
      RemoteFileInfo file;
      StreamQueryRunner runner;
      if (hasUri)
      {
        if (ConnectionStringParser.IsRemoteStorage(settings.GetStorageType()))
        {
          // A remote source is downloaded to a local path combined from StringUtil.w() and
          // StringUtil.g(Options.L). isTemp makes the finally below pass that path to
          // StringUtil.Ye even when reading fails.
          isTemp = true;
          path = System.IO.Path.Combine(StringUtil.w(), StringUtil.g(Options.L));
          settings.SetBuffer(new TempFileWriter(path, false));
        }
      }
      else
      {
        settings.SetHandler(this.Writer);
      }
      if (settings.GetStorageType() == EntryKind.Http || settings.GetStorageType() == EntryKind.Https)
      {
        // An HTTP response keeps its headers for the ones the item asks to push (the pager's
        // next link).
        responseHeaders = new ResponseHeaderCollector(settings, null);
        fileStore = StorageFactory.GetInstance().CreateProvider(settings, responseHeaders);
      }
      else
      {
        fileStore = StorageFactory.GetInstance().Create(settings);
      }
      file = new RemoteFileInfo(settings.GetStorageType(), settings.GetRemotePath());
      // The download completes and the store is closed before the file is read.
      fileStore.Download(file);
      fileStore.Close();
      if (hasUri)
      {
        try
        {
          runner = new StreamQueryRunner((BodyStream) StringUtil.P(Context, path), (IDecodeSink) this, StringLengthHelper.O(path), StringUtil.Split(Options.csy, ","));
          runner.b();
        }
        finally
        {
          if (isTemp)
          {
            StringUtil.Ye(path);
          }
        }
      }
      // An exception while reading leaves RunQuery before this call; Finish also calls
      // CloseWriter.
      CloseWriter();
    }

    protected internal virtual void CloseWriter()
    {
      // The decoder is flushed before the writer so that text it still holds reaches the writer.
      // Exceptions from either are swallowed, and Finished is set even when there is no writer.
      if (!(this.Writer == null))
      {
        try
        {
          FlushDecoder();
          this.Writer.N();
        }
        catch (Exception)
        {
        }
      }
      Finished = true;
    }

    public void OnField(String text)
    {
      // fieldCount feeds the header-width check in OnRowEnd, and rowHasData lets OnRowEnd spot
      // lines with no fields.
      ++fieldCount;
      rowHasData = true;
      // A field counts as missing when it is empty with Options.e set, reads null in any letter
      // case with Options.ctd set, or is matched against the comma-split Options.u list.
      bool disable = ((Options.e && ("".Equals(text))) || ((Options.ctd && StringUtil.EqualsIgnoreCase(text, "null"))) || ((!StringUtil.IsNullOrEmpty(Options.u) && StringUtil.Pe(StringUtil.Split(Options.u, ","), text))));
      if (atStart)
      {
        // While setting up columns, we want to avoid setting a value if requested by the configuration.
        if (disable && !Options.r)
        {
          // With Options.r set, a first-line cell is kept as read, since that line may become
          // column names.
          text = null;
        }
        row.Add(text);
      }
      else
      {
        // While processing a row, we want to ignore anything that we otherwise need to treat
        // as a null value equivalent.
        if (disable)
        {
          text = null;
        }
        // Fields beyond row.mB() are dropped, and each stored value passes through CleanValue for
        // its column.
        if (columnIndex < row.mB())
        {
          row.O(CleanValue(text), columnIndex);
          ++columnIndex;
        }
      }
    }

    public void OnRowEnd()
    {
      // A row is held back only when Options.r and Options.h are both set and its field count
      // differs from the header's; with a three-column header, a line of two fields is not pushed.
      bool pushRow = (!Options.r || !Options.h || fieldCount == headerColumnCount);
      fieldCount = 0;
      // With Options.cte, a line that produced no field is ignored before lineCount or rowCount
      // changes.
      if (Options.cte && !rowHasData)
        return;
      rowHasData = false;
      columnIndex = 0;
      ++lineCount;
      // Reading stops once rowCount exceeds Options.csx plus Options.U. With csx 10 and U 0, rows
      // 1 to 10 are pushed, the 11th is counted but not pushed, and the 12th line sets Finished
      // and flushes the store.
      if (!((Options.csx == -1) || (rowCount <= (Options.csx + Options.U))))
      {
        Finished = true;
        fileStore.Flush();
      }
      else
      {
        // The first Options.U lines are cleared unread; with U 2, the third line is the first that
        // can become the header.
        if (!((Options.U == 0) || (lineCount > Options.U)))
        {
          row.Clear();
        }
        else
        {
          try
          {
            // A true result means this line was used up as the header.
            if (SetupColumns())
            {
              return;
            }
          }
          catch (RSBException e)
          {
            Error = e;
            return;
          }
          // SetupColumns sets this when configured names are used with Options.r. That line was
          // needed only to find column positions, so it is dropped here.
          if (skipNextRow)
          {
            skipNextRow = false;
            return;
          }
          ++rowCount;
          if (!((Options.csx == -1) || (rowCount <= Options.csx)))
          {
            return;
          }
          // pushedCount counts only rows within the limit and feeds RowNumber, so row numbers
          // start at 1.
          ++pushedCount;
          try
          {
            if (pushRow)
            {
              PushRow();
            }
          }
          catch (Exception e)
          {
            // A failed push is stored, and the following lines are still processed.
            Error = e;
          }
          // A new ItemList built from columns.D() replaces the pushed row for the next line.
          row = new ItemList(columns.D());
          row.b(columns.D());
        }
      }
    }

    public String Info()
    {
      return null;
    }

    public virtual void Finish()
    {
      CloseWriter();
    }

    public void Write(byte[] data, String name, bool reset)
    {
      // Only the unnamed stream is decoded. A reset closes the writer and reruns Initialize, which
      // also sets decodeStart back to true, so the next chunk is checked for a charset again.
      bool isDefault = (StringLengthHelper.O(name) == 0);
      if (isDefault)
      {
        if (reset)
        {
          CloseWriter();
          Initialize();
        }
        decodeStart = Decode(data, decodeStart, data.Length);
      }
    }

    public void WriteChars(char[] buffer, int offset, int count)
    {
      // Decoded text goes to the writer first, and is then logged if buffer logging is on.
      Writer.K(buffer, offset, count);
      LogBuffer(buffer, offset, count);
    }

    private bool Decode(byte[] data, bool start, int length)
    {
      bool[] found = new bool[1];
      int[] skip = new int[1];
      // On the first chunk, StringUtil.wz can report through its one-element arrays a charset name
      // and a count of leading bytes to skip. The decoder then uses that charset, Options.K is
      // replaced, and decoding starts after those bytes: a 100-byte chunk with 3 skipped bytes
      // decodes bytes 3 to 99. Otherwise the Charset connection property, utf-8 by default, is
      // used. Later chunks get fresh arrays and start at offset 0.
      if (start)
      {
        String detected = StringUtil.wz(data, found, skip);
        if (found[0])
        {
          Options.K = new TextSchema(detected);
          decoder = new CharsetDecoder(detected, (IDecodeSink) this);
          length -= skip[0];
        }
        else
        {
          decoder = new CharsetDecoder(charset, (IDecodeSink) this);
        }
        start = false;
      }
      decoder.V(data, found[0] ? skip[0] : 0, length);
      return start;
    }

    private void Initialize()
    {
      Options = TextOptions.g(Context, Context.GetInputItem(), Connection.sC());
      charset = StringUtil.IfEmpty(Connection.GetConnectionProperty("Charset"),"utf-8");
      // With Options.v, a FixedWidthWriter gets one width per schema column from its columnsize
      // attribute, 0 when that attribute is missing or unparsable.
      if (Options.v)
      {
        StringList<RSBItem> schemaColumns = Options.G.GetColumns();
        int[] widths = new int[schemaColumns.QG()];
        for (int k = 0; k < schemaColumns.QG(); k++)
        {
          widths[k] = StringUtil.ParseInt(schemaColumns.Cf(k).GetAttr("columnsize"), 0);
        }
        this.Writer = new FixedWidthWriter(this, widths);
      }
      else
      {
        this.Writer = new DelimitedWriter((IRowSource) this,Options.P, StringUtil.ToBool(Context.GetInput("TrimSpaces"), false), Options.S);
        ((DelimitedWriter) this.Writer).U(Options.ctb);
        ((DelimitedWriter) this.Writer).V(Options.ctc);
        ((DelimitedWriter) this.Writer).M(Options.c);
        ((DelimitedWriter) this.Writer).P(Options.o);
      }
      // Every counter and flag is reset here because Write can rerun Initialize in the middle of a
      // stream.
      loggedBytes = 0;
      lineCount = 0;
      rowCount = 0;
      pushedCount = 0;
      skipNextRow = false;
      columnIndex = 0;
      fieldCount = 0;
      columns = new HeaderMap();
      row = new ItemList();
      atStart = true;
      decodeStart = true;
      rowHasData = false;
      // Configured colname inputs give column names by position, and a datatype of decimal marks
      // that position as numeric for CleanValue.
      int count = Context.GetInputCount("colname");
      columnNames = new String[count];
      this.numericColumns = new bool[count];
      for (int n = 0; n < count; n++)
      {
        columnNames[n] = Context.GetInput("colname", n);
        String dataType = Context.GetInput("datatype", n);
        if ((!StringUtil.IsNullOrEmpty(dataType)) && (StringUtil.EqualsIgnoreCase(dataType, "decimal")))
        {
          numericColumns[n] = true;
        }
      }
    }

    private void PushEmptyRow()
    {
      // When no row was counted, columns exist and pushempty is true, one item of empty strings is
      // pushed so that the consumer still sees the columns.
      if ((rowCount == 0) && (columns.D() > 0) && StringUtil.ToBool(Context.GetInput("pushempty"), false))
      {
        Context.GetOutputItem().UseVectorItem(true);
        ArnPairList<String> values = new ArnPairList<String>();
        values.J(columns.D());
        for (int m = 0; m < columns.D(); m++)
        {
          values.Add("");
        }
        Context.GetOutputItem().SetKeyIndex(columns);
        Context.GetOutputItem().SetValues(values);
        Context.PushItem();
      }
    }

    private bool LoadSchemaColumns()
    {
      StringList<RSBItem> schemaColumns = Options.G.GetColumns();
      int index = 0;
      // numericColumns grows to the schema's column count first, so every schema index stays
      // within range.
      if (this.numericColumns.Length < schemaColumns.QG())
      {
        Array.Resize(ref this.numericColumns, schemaColumns.QG());
      }

      // Schema columns are mapped by their listed order, not by their Ordinal attribute.
      foreach (RSBItem column in schemaColumns.k())
      {
        if (StringUtil.EqualsIgnoreCase(column.GetAttr("DataTypeName"), "currency"))
        {
          this.numericColumns[index] = true;
        }
        columns.D(column.GetAttr("ColumnName"), index++);
      }
      if (Options.r)
      {
        FinishColumns(true);
        return true;
      }
      return true;
    }

    private void FinishColumns(bool resetRow)
    {
      // With Options.J, a rows@next column is added after all others. The ContainsKey check keeps
      // it single when LoadSchemaColumns and SetupColumns both call this method.
      if (Options.J && !columns.ContainsKey("rows@next"))
      {
        nextRowsIndex = columns.D();
        columns.D("rows@next", nextRowsIndex);
      }
      // resetRow replaces row with a new ItemList built from columns.D(), dropping the header
      // cells it held.
      if (resetRow)
      {
        row = new ItemList(columns.D());
        row.b(columns.D());
      }
    }

    private void MakeUniqueNames(ItemList names, bool generate)
    {
      StringMap<String, String> used = new StringMap<String, String>();
      for (int i = 0; i < names.mB(); ++i)
      {
        // Empty names become Col plus their position when generate is set, and repeats get 1, 2
        // and so on: Id, id and an empty name become Id, id1, Col2. Without generate, empty names
        // stay empty and are never suffixed.
        String baseName = "";
        if (generate)
        {
          baseName = "Col" + i;
        }
        if (!StringUtil.IsNullOrEmpty((String) names.F(i)))
        {
          baseName = (String) names.F(i);
        }
        String unique = baseName;
        for (int suffix = 1; !StringUtil.IsNullOrEmpty(unique) && used.ContainsKey(unique.ToLower()); ++suffix)
        {
          unique = baseName + suffix;
        }
        // Names are stored and looked up lower-cased, so repeats differing only in case also get a
        // suffix here.
        used.Wu(unique.ToLower(), "");
        names.P(i, unique);
      }
    }

    private bool SetupColumns()
    {
      // The setup work runs only for the first counted line; after that this returns false, so
      // OnRowEnd treats every line as data.
      if (!atStart)
      {
        return false;
      }
      atStart = false;
      // Schema columns take priority. The line is used up as a header when Options.r is set or the
      // schema sets ColNameHeader; otherwise it stays as the first data row.
      if ((Options.G != null) && (Options.G.GetColumns().QG() > 0))
      {
        if (LoadSchemaColumns())
        {
          FinishColumns(false);
          return Options.r || Options.G.GetColNameHeader();
        }
      }
      else if ((Options.r && !Options.n))
      {
        // The line itself supplies the names, made unique. headerColumnCount keeps its width for
        // the check in OnRowEnd, and requested _ResourceURI and RowNumber columns go after the
        // read ones.
        headerColumnCount = row.mB();
        MakeUniqueNames(row, Options.y);
        for (int l = 0; l < row.mB(); l++)
        {
          columns.D(row.F(l), l);
        }
        if (Options.csz)
        {
          resourceUriIndex = columns.D();
          columns.D("_ResourceURI", resourceUriIndex);
        }
        if (Options.q)
        {
          rowNumberIndex = columns.D();
          columns.D("RowNumber", rowNumberIndex);
        }
        FinishColumns(true);
        return true;
      }
      else
      {
        if (Options.r)
        {
          skipNextRow = true;
        }
        // Otherwise names come from colname inputs, or Col0, Col1 and so on, one per field of this
        // line. With Options.n, a name whose table column has an other:internalname is pointed at
        // that internal name's place in the header line (Options.r) or among the default names.
        ColumnSet tableColumns = new ColumnSet();
        if (Options.n)
        {
          ConnectionInfo connection = (ConnectionInfo) Context.GetObject("connection");
          SqlParser parser = (SqlParser) Context.GetObject("query");
          tableColumns = connection.z(null, null, parser.GetStatement().GetTableName());
        }
        StringList<String> names = StringUtil.Tx(columnNames);
        StringList<String> defaultNames = new StringList<String>();
        for (int i = 0; i < row.mB(); i++)
        {
          defaultNames.Add("Col" + i);
        }
        if (names.QG() == 0)
        {
          names = defaultNames;
        }
        for (int i = 0; i < names.QG(); i++)
        {
          String name = names.Cf(i);
          int value = i;
          if (Options.n)
          {
            String internalName = tableColumns.t(name) != null ? tableColumns.t(name).GetExtraInfo("other:internalname") : "";
            if (!StringUtil.IsNullOrEmpty(internalName))
            {
              value = Options.r ? row.IndexOf(internalName) : defaultNames.IndexOf(internalName);
            }
          }
          columns.D(name, value);
          // Here RowNumber is one of the given names and reuses that name's position instead of
          // being appended.
          if (Options.q && StringUtil.EqualsIgnoreCase(name, "RowNumber"))
          {
            rowNumberIndex = value;
          }
        }

        FinishColumns(false);
        return false;
      }
      FinishColumns(true);
      return true;
    }

    private void PushRow()
    {
      RSBItem output = Context.GetOutputItem();
      // The same output item is used for every row, so its attributes are cleared first.
      output.ClearAttrs(null);
      output.UseVectorItem(true);
      output.SetKeyIndex(columns);
      if (Options.J)
      {
        // row is extended when columns were added after it was built; the rows@next slot gets
        // rowCount through StringUtil.xg.
        if (columns.D() > row.mB())
        {
          row.b(columns.D());
        }
        row[nextRowsIndex] = StringUtil.xg(rowCount);
      }
      // _ResourceURI carries Options.L and RowNumber the 1-based pushedCount; each is skipped
      // while its index is -1.
      if ((Options.csz) && (resourceUriIndex != -1))
      {
        row[resourceUriIndex] = Options.L;
      }
      if ((Options.q) && (rowNumberIndex != -1))
      {
        row[rowNumberIndex] = StringUtil.xg(pushedCount);
      }
      output.SetValues(row);
      if (responseHeaders != null)
      {
        // Each pushresponseheader input names a header, which is lower-cased and copied into the
        // attribute header:<name>.
        for (int i = 0; i < Context.GetInputCount("pushresponseheader"); i++)
        {
          String header = Context.GetInput("pushresponseheader", i).ToLower();
          output.SetAttr("header:" + header, responseHeaders.GetHeaders().X(header));
        }
      }
      // The pager of the GET marks the last row of a full page with rows@next.
      HttpAdoPager pager = Context.GetObject("httpadopager") as HttpAdoPager;
      if (pager != null && pager.HasMorePages(output))
      {
        pager.SetOutputOffset(output);
      }
      Context.PushItem();
    }

    private string CleanValue(string value)
    {
      if (value != null)
      {
        // Only non-null values at positions flagged in numericColumns pass through StringUtil.wL
        // with the pattern [^\d-.,]+; columnIndex is the slot the value is about to fill.
        if ((this.numericColumns.Length > columnIndex) && (this.numericColumns[columnIndex]))
        {
          value = StringUtil.wL(value, "[^\\d-.,]+", "");
        }
      }
      return value;
    }

    private void Log(String message)
    {
      // Nothing is written unless Options.d is non-empty.
      if (!StringUtil.IsNullOrEmpty(Options.d))
      {
        LogManager.h(Options.d).O(3, "\r\n" + message);
      }
    }

    private void LogBuffer(char[] buffer, int offset, int count)
    {
      // Buffer logging needs Options.csw of 3 or more and stops once loggedBytes reaches 2097152.
      if ((loggedBytes < 2097152) && (Options.csw >= 3))
      {
        Log("Current buffer data:");
        Log(new String(buffer, offset, count));
        loggedBytes += buffer.Length;
      }
    }

    private void FlushDecoder()
    {
      if (!(decoder == null))
      {
        decoder.J();
      }
    }

    private int loggedBytes = 0;
    private bool decodeStart = true;
    private String[] columnNames = null;
    private int columnIndex = 0;
    /// <summary>
    /// rowCount counts lines after the skipped ones and the header, pushedCount only those within
    /// the limit, and lineCount every line past the blank-line check.
    /// </summary>
    private int rowCount = 0;
    private int pushedCount = 0;
    private int lineCount = 0;
    private int nextRowsIndex = -1;
    /// <summary>
    /// These indexes stay -1 until their extra column is added.
    /// </summary>
    private int rowNumberIndex = -1;
    private bool skipNextRow = false;
    private int resourceUriIndex = -1;
    /// <summary>
    /// Stays -1 until a header line supplies the column names.
    /// </summary>
    private int headerColumnCount = -1;
    private int fieldCount = 0;
  }
}
