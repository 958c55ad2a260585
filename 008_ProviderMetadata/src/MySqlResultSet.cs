/*
 * Reads one or more MySQL-protocol result sets from a packet stream and exposes them as a
 * forward-only cursor, since Previous and Absolute throw. ReadResultHeader consumes the reply
 * header: a reply led by 0 records rows affected and the last insert id, an error reply throws,
 * and a column count loads the column definitions and moves state to 3. GetMetadata then builds
 * the column info and one column reader per column, Next loads each row packet into rowBuffer, and
 * GetValue hands that column's slice of the row to its reader. Close and NextResult drain the
 * remaining rows and reset state before the next header is read. Subclasses hook in through
 * IsSpecialPacketAllowed, HandleSpecialPacket and ReadExtraPacket.
 */
using System;
using System.Text;
using EvdeFen.Sql;

#nullable disable
namespace ProviderMetadata
{
  internal class MySqlResultSet : IResultSet, IMultipleResultSet, IRowBufferAccess, IResultStatus
  {
    private ProxyClient proxyClient;
    protected internal ProtocolSession sessionInfo;
    private PacketStream2 packetStream;
    /// <summary>
    /// Cursor phase: 0 after Initialize or ResetState, 1 after a reply with no columns, 2 after an
    /// error packet, and 3 while the rows of a result can be read; Next reads packets only in state
    /// 3.
    /// </summary>
    private int state;
    protected internal int rowsAffected;
    protected internal object lastInsertId;
    /// <summary>
    /// Set when Next meets a packet led by 254, or when a subclass's HandleSpecialPacket ends the
    /// result. Later Next calls then stop without reading. ReadResultHeader clears it.
    /// </summary>
    protected internal bool outputPending;
    private ColumnDefinition[] parameterDefinitions;
    private ColumnDefinition[] columnDefinitions;
    protected internal bool moreResults;
    protected internal RowData rowBuffer;
    private ColumnInfo[] cachedMetadata;
    private ColumnInfo[] metadata;
    private ColumnReaderBase[] columnReaders;
    private ProviderDataTypeMap typeMap;
    private DataStatement statement;
    private bool hasOutputResult;
    private int lastRowIndex;
    private bool tinyIntAsBool;
    private bool nullableBlobs;
    protected internal MySqlConnection commandContext;
    private bool plainStrings;
    /// <summary>
    /// Guards ReadResultHeader: once a header has been read and no more results are flagged,
    /// further calls return -1 without touching the stream.
    /// </summary>
    private bool headerRead = false;
    private int currentRow = -1;

    public MySqlResultSet(DataStatement stmt, MySqlConnection conn)
    {
      // Initialize runs first with no session or stream, so the definition lists start empty and
      // rowsAffected starts at -1. It must be called again with a real session and stream before
      // ReadResultHeader.
      this.Initialize((ProtocolSession) null, (PacketStream2) null);
      this.statement = stmt;
      this.commandContext = conn;
      this.proxyClient = this.commandContext != null ? this.commandContext.GetProxyClient() : (ProxyClient) null;
      this.hasOutputResult = false;
      this.outputPending = false;
      this.tinyIntAsBool = false;
      // The type map comes from YT when the connection is an ExtendedConnection, and is a
      // DefaultTypeMapper otherwise. BuildColumnInfo takes precision, scale and sizes from it.
      this.typeMap = !(this.commandContext.GetDataConnection() is ExtendedConnection) ? (ProviderDataTypeMap) new DefaultTypeMapper(null) : ((ExtendedConnection) this.commandContext.GetDataConnection()).YT();
    }

    public bool Previous() => throw new DataAccessException("MySqlResult", "Moving previous is not supported by current cursor.");

    public bool Next()
    {
      // Metadata and column readers are built lazily on the first call, so GetValue works only
      // after the first Next.
      if (this.metadata == null)
        this.GetMetadata();
      // Outside state 3, or after the end marker, no packet is read: the held row buffer is passed
      // to packetStream.c and false is returned, which is what lets DrainResults stop.
      if (this.outputPending || this.state != 3)
      {
        if (this.rowBuffer != null && this.rowBuffer.P != null)
          this.packetStream.c(this.rowBuffer.P);
        return false;
      }
      int columnCount = this.columnDefinitions.Length;
      // With no columns nothing is read; the result is only whether a row buffer is still held.
      if (columnCount <= 0)
        return this.rowBuffer.P != null;
      // The previous row's packet is released and cleared before the next one is read, so a row's
      // values can be read only until the following Next.
      if (this.rowBuffer.P != null)
        this.packetStream.c(this.rowBuffer.P);
      this.rowBuffer.P = (byte[]) null;
      byte[] numArray = this.packetStream.V(true);
      int length = numArray == null ? 0 : PacketHelpers.L(numArray);
      try
      {
        int value = PacketUtil.m(numArray, length);
        // A leading 254 ends the rows: the flags in that packet set moreResults, and outputPending
        // stops any further reads.
        if (value == 254)
        {
          PacketFlags flags = new PacketFlags();
          PacketUtil.c(numArray, -1, flags);
          this.moreResults = flags.O((short) 8);
          this.outputPending = true;
          return false;
        }
        // A leading 0 is treated as a row unless a subclass allows special packets.
        // StoredProcResultSet allows them and reads the packet as an OK reply.
        if (value == 0 && this.IsSpecialPacketAllowed())
          return this.HandleSpecialPacket(numArray);
        if (value == (int) byte.MaxValue)
        {
          // The error ends the reply: the result is finished, so closing it reads no more.
          this.state = 2;
          this.moreResults = false;
          ErrorPacket err = PacketHelpers.S((Asn1Reader) new PacketReader(numArray), this.sessionInfo.g(), this.sessionInfo.m());
          // Error 1053 becomes BadStatementException; every other code becomes
          // DataAccessException.
          switch (err.L())
          {
            case 1053:
              throw new BadStatementException("QueryResult", err.Y());
            default:
              throw new DataAccessException("QueryResult", err.c());
          }
        }
        else
        {
          this.LoadRow(numArray);
          // plainStrings picks the di parser over D. The same flag is copied into every column
          // reader when CreateColumnReader builds it.
          if (this.plainStrings)
            PacketHelpers.di(this.rowBuffer, numArray, columnCount, this.metadata);
          else
            PacketHelpers.D(this.rowBuffer, numArray, columnCount);
        }
      }
      catch (PacketParseException ex)
      {
        ParameterBuilder messageBuilder = new ParameterBuilder();
        messageBuilder.c(ExceptionFactory.W("Invalid row packet.", new object[0]));
        messageBuilder.F(ExceptionFormatter.GetMessage(ex));
        throw new DataAccessException("QueryResult", messageBuilder.m());
      }
      return this.rowBuffer.P != null;
    }

    /// <summary>
    /// Call this before the first GetMetadata, because the column readers copy the flag when they
    /// are created.
    /// </summary>
    public void SetPlainStrings(bool designStatic) => this.plainStrings = designStatic;

    protected internal virtual bool IsSpecialPacketAllowed() => false;

    protected internal virtual bool HandleSpecialPacket(byte[] p) => false;

    public bool Absolute(int pos) => throw new DataAccessException("MySqlResult", "Moving absolute is not supported by current cursor.");

    /// <summary>
    /// Drains any unread rows, then closes the owning connection only when compression is on, the
    /// connection is open and its session flag is set.
    /// </summary>
    public void Close()
    {
      this.DrainResults();
      if (!this.commandContext.GetUseCompression() || !this.commandContext.IsConnected() || !this.commandContext.GetSessionFlag())
        return;
      this.commandContext.Close();
    }

    /// <summary>
    /// Reads and discards rows until Next returns false. Any exception, including a server error
    /// row, is swallowed so that ResetState always runs and the result set ends up empty.
    /// </summary>
    protected internal void DrainResults()
    {
      try
      {
        while (this.Next())
        {
        }
      }
      catch (Exception)
      {
      }
      this.ResetState();
    }

    /// <summary>
    /// Drains each pending result in turn. After each drain another header is read while
    /// moreResults is set, and the loop stops as soon as ReadResultHeader returns anything but 0,
    /// for example 1 for a final reply with no columns or 4 from a subclass.
    /// </summary>
    public void FinishAndClose()
    {
      do
      {
        this.DrainResults();
      }
      while (this.moreResults && this.ReadResultHeader() == 0);
      if (!this.commandContext.GetUseCompression() || !this.commandContext.IsConnected() || !this.commandContext.GetSessionFlag())
        return;
      this.commandContext.Close();
    }

    /// <summary>
    /// Built once per result, because ReadResultHeader sets metadata back to null for the next
    /// result. With zero columns nothing is built and null is returned.
    /// </summary>
    public ColumnInfo[] GetMetadata()
    {
      if (this.metadata == null)
      {
        int columnCount = this.GetColumnCount();
        if (columnCount > 0)
        {
          this.metadata = new MetaInfo[columnCount];
          this.columnReaders = new ColumnReaderBase[columnCount];
          ArgumentDictionary fingerprint = new ArgumentDictionary();
          for (int index = 0; index < columnCount; ++index)
          {
            ColumnDefinition colDefMsg = this.columnDefinitions[index];
            MetaInfo columnInfo = this.BuildColumnInfo(fingerprint, index, colDefMsg);
            this.metadata[index] = columnInfo;
            CharsetInfo charsetByName = this.sessionInfo.D(colDefMsg.n);
            this.columnReaders[index] = this.CreateColumnReader(columnInfo, charsetByName);
          }
        }
      }
      return this.metadata;
    }

    /// <summary>
    /// Picks a reader class from the column's data type code. For codes 2, 10 and 11, an unsigned
    /// column gets the next wider integer reader (Int, Int and BigInt instead of TinyInt, SmallInt
    /// and Int). For code 12, a BIT system type gets BinaryColumnReader, an unsigned column gets
    /// LongTextColumnReader, and any other gets BigIntColumnReader.
    /// </summary>
    private ColumnReaderBase CreateColumnReader(MetaInfo metaInfo, CharsetInfo charset)
    {
      ColumnReaderBase reader;
      // IsUnsigned holds the text "true" or "false" written by BuildColumnInfo, so
      // ReportSignedTypes can force signed readers here.
      bool isUnsigned = StringUtil.EX("true", metaInfo.GetExtraInfo("IsUnsigned"));
      switch (metaInfo.GetDataType())
      {
        case 14:
          reader = new TinyIntColumnReader(charset.P(), metaInfo, this.proxyClient);
          ((TinyIntColumnReader) reader).SetStreaming(this.plainStrings);
          break;
        case 18:
          reader = new SmallIntColumnReader(charset.P(), metaInfo, this.proxyClient);
          ((SmallIntColumnReader) reader).SetStreaming(this.plainStrings);
          break;
        case 19:
          reader = new IntColumnReader(charset.P(), metaInfo, this.proxyClient, isUnsigned);
          ((IntColumnReader) reader).SetStreaming(this.plainStrings);
          break;
        case 20:
          reader = new BigIntColumnReader(charset.P(), metaInfo, this.proxyClient, isUnsigned);
          ((BigIntColumnReader) reader).SetStreaming(this.plainStrings);
          break;
        case 2:
          if (isUnsigned)
          {
            reader = new IntColumnReader(charset.P(), metaInfo, this.proxyClient, true);
            ((IntColumnReader) reader).SetStreaming(this.plainStrings);
          }
          else
          {
            reader = new TinyIntColumnReader(charset.P(), metaInfo, this.proxyClient);
            ((TinyIntColumnReader) reader).SetStreaming(this.plainStrings);
          }
          break;
        case 10:
          if (isUnsigned)
          {
            reader = new IntColumnReader(charset.P(), metaInfo, this.proxyClient, true);
            ((IntColumnReader) reader).SetStreaming(this.plainStrings);
          }
          else
          {
            reader = new SmallIntColumnReader(charset.P(), metaInfo, this.proxyClient);
            ((SmallIntColumnReader) reader).SetStreaming(this.plainStrings);
          }
          break;
        case 11:
          if (isUnsigned)
          {
            reader = new BigIntColumnReader(charset.P(), metaInfo, this.proxyClient, true);
            ((BigIntColumnReader) reader).SetStreaming(this.plainStrings);
          }
          else
          {
            reader = new IntColumnReader(charset.P(), metaInfo, this.proxyClient, false);
            ((IntColumnReader) reader).SetStreaming(this.plainStrings);
          }
          break;
        case 12:
          if (StringUtil.EX("BIT", metaInfo.GetExtraInfo("SystemDataType")))
          {
            reader = new BinaryColumnReader(charset.S(), metaInfo, this.proxyClient);
          }
          else if (isUnsigned)
          {
            reader = new LongTextColumnReader(charset.S(), metaInfo, this.proxyClient);
          }
          else
          {
            reader = new BigIntColumnReader(charset.P(), metaInfo, this.proxyClient, false);
            ((BigIntColumnReader) reader).SetStreaming(this.plainStrings);
          }
          break;
        case 7:
          reader = new LongTextColumnReader(charset.S(), metaInfo, this.proxyClient);
          break;
        case 8:
          reader = new BitColumnReader(charset.S(), metaInfo, this.proxyClient);
          ((BitColumnReader) reader).SetBinary(this.plainStrings);
          break;
        case 15:
          reader = new BinaryTextColumnReader(charset.S(), metaInfo, this.proxyClient);
          ((BinaryTextColumnReader) reader).SetBinary(this.plainStrings);
          break;
        case 5:
          reader = new DateColumnReader(charset.S(), metaInfo, this.proxyClient, this.tinyIntAsBool);
          ((DateColumnReader) reader).SetBinaryFormat(this.plainStrings);
          break;
        case 6:
          reader = new DateTimeColumnReader(charset.S(), metaInfo, this.proxyClient, this.nullableBlobs, this.tinyIntAsBool, this.sessionInfo.h());
          ((DateTimeColumnReader) reader).SetRawMode(this.plainStrings);
          break;
        case 17:
          reader = new TimeColumnReader(charset.S(), metaInfo, this.proxyClient);
          ((TimeColumnReader) reader).SetBinaryFormat(this.plainStrings);
          break;
        case 1:
          reader = new BinaryColumnReader(charset.S(), metaInfo, this.proxyClient);
          break;
        default:
          // Codes not listed above are read as text, except when MySQLProviderType equals "16",
          // which is read as binary.
          reader = !StringUtil.EX(16.ToString(), metaInfo.GetExtraInfo("MySQLProviderType")) ? (ColumnReaderBase) new TextColumnReader(charset.S(), metaInfo, this.proxyClient) : (ColumnReaderBase) new BinaryColumnReader(charset.S(), metaInfo, this.proxyClient);
          break;
      }
      return reader;
    }

    public object GetValue(int ordinal)
    {
      ColumnInfo column = this.metadata[ordinal];
      int sourceType = column.GetDataType();
      bool isUnsigned = this.IsUnsignedColumn(column);
      // When sessionInfo.J() holds and the type code is 1, a provider type of 249, 250 or 251 is
      // read as source type 16 instead. A provider type that does not parse becomes -1 and keeps
      // code 1.
      if (this.sessionInfo.J() && sourceType == 1)
      {
        string providerType = column.GetExtraInfo("MySQLProviderType");
        if (providerType != null)
        {
          int mySqlType = StringUtil.ToInt(providerType, -1);
          if (mySqlType == 249 || mySqlType == 250 || mySqlType == 251)
            sourceType = 16;
        }
      }
      return this.ReadValue(ordinal, sourceType, isUnsigned);
    }

    /// <summary>
    /// Reads with the caller's type and always as signed: ReadBufferedValue passes false through
    /// ReadRowValue.
    /// </summary>
    public object GetValue(int ordinal, int sourceType) => this.ReadBufferedValue(ordinal, sourceType);

    public object ReadValue(int ordinal, int sourceType, bool isUnsigned) => this.ReadTypedValue(ordinal, sourceType, isUnsigned);

    /// <summary>
    /// Zero before any header and again after ResetState.
    /// </summary>
    public int GetColumnCount() => this.columnDefinitions != null ? this.columnDefinitions.Length : 0;

    public void SetCurrentRow(int rowsAffected) => this.currentRow = rowsAffected;

    public int GetCurrentRow() => this.currentRow;

    public int GetRowsAffected() => this.rowsAffected;

    public void AddNextPageWatcher(INextPageWatcher watcher)
    {
    }

    public object GetLastInsertId() => this.lastInsertId;

    /// <summary>
    /// Binds the session and packet stream and clears all per-result state.
    /// </summary>
    public void Initialize(ProtocolSession conn, PacketStream2 qh)
    {
      this.sessionInfo = conn;
      this.packetStream = qh;
      this.state = 0;
      this.moreResults = false;
      this.rowsAffected = -1;
      this.lastInsertId = (object) null;
      this.parameterDefinitions = new ColumnDefinition[0];
      this.columnDefinitions = new ColumnDefinition[0];
      this.rowBuffer = new RowData();
      this.lastRowIndex = 0;
      this.cachedMetadata = (ColumnInfo[]) null;
    }

    /// <summary>
    /// Clears the same state as Initialize but keeps the session, the stream, moreResults and
    /// metadata, so NextResult can still see whether another result follows.
    /// </summary>
    private void ResetState()
    {
      this.state = 0;
      this.lastInsertId = (object) null;
      this.rowsAffected = -1;
      this.parameterDefinitions = new ColumnDefinition[0];
      this.columnDefinitions = new ColumnDefinition[0];
      this.rowBuffer = new RowData();
      this.lastRowIndex = 0;
      this.cachedMetadata = (ColumnInfo[]) null;
    }

    public bool IsInResultState() => this.state == 1;

    /// <summary>
    /// Closes the current result first, which drains its rows. The next header is read only if
    /// moreResults is still set after that, and true means the header produced a column result
    /// (return 0). Any failure, including a server error, surfaces as DataAccessException with an
    /// empty source.
    /// </summary>
    public bool NextResult()
    {
      try
      {
        this.Close();
        return this.moreResults && this.ReadResultHeader() == 0;
      }
      catch (Exception ex)
      {
        throw new DataAccessException("", ExceptionFormatter.GetMessage(ex));
      }
    }

    public virtual bool IsSPResult() => false;

    /// <summary>
    /// True when an OK reply in the header flagged more results. StoredProcResultSet uses this to
    /// decide whether output parameters exist.
    /// </summary>
    public bool HasMoreRows() => this.hasOutputResult;

    public int ReadPacketLength()
    {
      byte[] numArray = this.packetStream.I(true, true);
      int length = numArray == null ? 0 : numArray.Length;
      return PacketUtil.I(numArray, length);
    }

    /// <summary>
    /// Returns -1 when nothing more is pending, the state 1 for a final reply without columns, 0
    /// once column definitions are loaded, and 4 when a subclass has consumed an extra packet.
    /// </summary>
    public int ReadResultHeader()
    {
      if (this.headerRead && !this.moreResults)
        return -1;
      this.headerRead = true;
      this.state = 0;
      this.hasOutputResult = false;
      int num;
      while (true)
      {
        byte[] numArray = this.packetStream.V(true);
        num = PacketUtil.I(numArray, -1);
        // A reply led by 0 carries rows affected and an insert id. If it flags more results, the
        // loop reads the next reply, and hasOutputResult records that at least one reply was
        // chained this way.
        if (num == 0)
        {
          OkPacket okPacket = PacketHelpers.h(new PacketReader(numArray), this.sessionInfo.g(), this.sessionInfo.m());
          this.state = 1;
          this.rowsAffected = okPacket.O();
          int insertId = okPacket.a();
          // An insert id of 0 or less is reported as null.
          if (insertId > 0)
            this.lastInsertId = (object) insertId;
          else
            this.lastInsertId = (object) null;
          this.moreResults = okPacket.F((short) 8);
          if (!this.moreResults)
            return this.state;
          this.hasOutputResult = true;
          continue;
        }
        switch (num)
        {
          // Error packets set state 2 and end the reply. A parse failure or code 1053 throws
          // before moreResults is cleared.
          case (int) byte.MaxValue:
            this.state = 2;
            ErrorPacket err;
            try
            {
              err = PacketHelpers.S((Asn1Reader) new PacketReader(numArray), this.sessionInfo.g(), this.sessionInfo.m());
              if (err.L() == 1053)
                throw new BadStatementException("QueryResult", err.Y());
            }
            catch (PacketParseException ex)
            {
              throw new DataAccessException("QueryResult", ErrorMessageUtil.q(ex));
            }
            this.moreResults = false;
            throw new DataAccessException("QueryResult", err.c());
          case 251:
            this.moreResults = false;
            throw ExceptionFactory.k("QueryResult", "The packet '{0}' is not supported.", new object[] { "Protocol::LOCAL_INFILE_Data" });
        }
        break;
      }
      // Any other leading value is taken as the column count. Zero was already handled above, so
      // only negative values reach this throw.
      if (num <= 0)
        throw ExceptionFactory.k("QueryResult", "Invalid column count.", new object[0]);
      this.columnDefinitions = this.ReadColumnDefinitions(num);
      this.rowBuffer.F();
      this.metadata = (ColumnInfo[]) null;
      this.state = 3;
      this.rowsAffected = -1;
      this.lastRowIndex = this.packetStream.c().Count - 1;
      this.outputPending = false;
      // A subclass gets to read one extra packet only after a chained reply. If it did so, 4 is
      // returned; if that read moved state away from 3, -1 is returned.
      if (this.hasOutputResult)
      {
        if (this.ReadExtraPacket())
          return 4;
        if (this.state != 3)
          return -1;
      }
      return 0;
    }

    public int GetLastRowIndex() => this.lastRowIndex;

    public void ReadDefinitions(int columnCount, int parameterCount)
    {
      this.parameterDefinitions = this.ReadColumnDefinitions(columnCount);
      this.columnDefinitions = this.ReadColumnDefinitions(parameterCount);
      this.rowBuffer.F();
    }

    public void SetTinyIntAsBool(bool parseTime) => this.tinyIntAsBool = parseTime;

    public void SetNullableBlobs(bool allowZeroDateTime) => this.nullableBlobs = allowZeroDateTime;

    protected internal virtual bool ReadExtraPacket() => false;

    public bool IsVarCharType(int defaultSourceType, int sourceType) => sourceType == 16;

    /// <summary>
    /// Exposes the current row's raw slice without copying: the slot's offset H and length u. The
    /// buffer is null when the length is -1, and the method always returns true. The slice is valid
    /// only until the next Next.
    /// </summary>
    public bool TryGetColumnBytes(int ordinal, out byte[] buffer, out int offset, out int bytesRead, out Encoding encoding)
    {
      ColumnValueSlot slot = this.rowBuffer.j[ordinal];
      encoding = slot.F;
      buffer = slot.u == -1 ? (byte[]) null : this.rowBuffer.P;
      offset = slot.H;
      bytesRead = slot.u;
      return true;
    }

    /// <summary>
    /// Turns one column definition into MetaInfo. It sets the names and a type code from
    /// PacketHelpers.df, picks length, precision and scale per raw type byte i, and adds the extra
    /// info keys SystemDataType, IsUnsigned and MySQLProviderType, which CreateColumnReader and
    /// GetValue read back.
    /// </summary>
    private MetaInfo BuildColumnInfo(ArgumentDictionary fingerprint, int index, ColumnDefinition field)
    {
      string name1 = field.T;
      string qlIdName;
      string str1;
      // PacketUtil.P on the connection decides whether the column name goes into MetaInfo's first
      // or second name slot; the other slot gets null or an empty string.
      if (PacketUtil.P(this.commandContext.GetDataConnection()))
      {
        qlIdName = (string) null;
        str1 = name1;
      }
      else
      {
        qlIdName = name1;
        str1 = "";
      }
      string catalog = field.B;
      string dataBase = field.dbf;
      string name2 = field.d;
      string str2 = field.s;
      if (StringUtil.BH(name2))
        name2 = str2;
      CharsetInfo charset = field.D();
      int typeFromMySqlType = PacketHelpers.df(field.i, field.a, field.q(), field.V());
      // Raw type 13 is remapped to code 10 when the YearIsDateType property is false; the property
      // defaults to true.
      if (field.i == (byte) 13)
      {
        string connectionProperty = this.commandContext.GetDataConnection().GetConnectionProperty("YearIsDateType");
        if (!StringUtil.ParseBoolean((object) connectionProperty, true))
          typeFromMySqlType = 10;
      }
      int columnLength = field.a;
      int columnScale = 0;
      int columnPrecision;
      switch (field.i)
      {
        case 1:
        case 2:
        case 3:
        case 8:
        case 9:
          columnScale = 0;
          columnPrecision = this.typeMap.GetPrecision(typeFromMySqlType);
          columnLength = this.typeMap.GetColumnSize(typeFromMySqlType);
          break;
        case 0:
        case 246:
          // Decimal precision is taken from the display length minus the sign character when
          // signed, minus the decimal point when the scale is above zero; for example length 7 signed
          // with scale 2 gives precision 5.
          columnPrecision = columnLength;
          if (!field.q())
            --columnPrecision;
          if (field.O > 0)
            --columnPrecision;
          columnScale = field.O;
          columnLength = this.typeMap.GetColumnSize(typeFromMySqlType);
          break;
        case 4:
        case 5:
          columnPrecision = this.typeMap.GetPrecision(typeFromMySqlType);
          columnScale = this.typeMap.GetScale(typeFromMySqlType);
          columnLength = this.typeMap.GetColumnSize(typeFromMySqlType);
          break;
        case 16:
          columnPrecision = columnLength;
          columnScale = 0;
          break;
        // The length is divided by charset.b() using integer division, for example 300 / 3 gives
        // 100, and precision follows the result.
        case 15:
        case 247:
        case 248:
        case 253:
        case 254:
          columnLength /= charset.b();
          columnPrecision = columnLength;
          break;
        case 7:
        case 10:
        case 11:
        case 12:
        case 13:
        case 17:
        case 18:
        case 19:
          columnPrecision = columnLength;
          columnScale = field.O;
          break;
        case 252:
          // A negative length is clamped to int.MaxValue. The division by charset.b() is skipped
          // when field.V() or field.c() holds.
          if (columnLength < 0)
            columnLength = int.MaxValue;
          if (field.V() || field.c())
          {
            columnPrecision = columnLength;
          }
          else
          {
            columnLength /= charset.b();
            columnPrecision = columnLength;
          }
          columnScale = 0;
          break;
        case 249:
        case 250:
        case 251:
          if (columnLength < 0)
            columnLength = int.MaxValue;
          columnPrecision = columnLength;
          columnScale = 0;
          break;
        case 255:
          // Raw type 255 always reports length and precision 25 with scale -1.
          columnPrecision = columnLength = 25;
          columnScale = -1;
          break;
        default:
          columnPrecision = columnLength;
          columnScale = 0;
          break;
      }
      ExpressionList<string> extraInfo = new ExpressionList<string>();
      string dbcTypeFromMySqlType = PacketHelpers.du(field.i, field.a, field.q(), field.V());
      extraInfo.Add("SystemDataType");
      extraInfo.Add(dbcTypeFromMySqlType);
      extraInfo.Add("IsUnsigned");
      // With ReportSignedTypes true, even unsigned columns are reported as "false".
      bool reportSignedTypes = StringUtil.ParseBoolean((object) this.commandContext.GetDataConnection().GetConnectionProperty("ReportSignedTypes"), false);
      extraInfo.Add(!field.q() ? "false" : (reportSignedTypes ? "false" : "true"));
      extraInfo.Add("MySQLProviderType");
      extraInfo.Add(field.b().ToString());
      return new MetaInfo(index, qlIdName, str1, catalog, dataBase, name2, str2, typeFromMySqlType, 0, columnLength, columnPrecision, columnScale, false, false, false, !field.m(), field.k(), field.J(), field.k(), (string) null, (string) null, extraInfo);
    }

    protected internal object ReadBufferedValue(int ordinal, int sourceType) => this.ReadRowValue(this.rowBuffer, ordinal, sourceType);

    protected internal object ReadTypedValue(int ordinal, int sourceType, bool isUnsigned) => this.ReadColumnValue(this.rowBuffer, ordinal, sourceType, isUnsigned);

    protected internal object ReadRowValue(RowData rrow, int ordinal, int sourceType) => this.ReadColumnValue(rrow, ordinal, sourceType, false);

    /// <summary>
    /// A null slot (negative length) with source type 1 returns null at once; for other types the
    /// reader handles it. Types 2 and 10 can be redirected to 10 by YearIsDateType, and type 3 goes
    /// through proxyClient.V with the column text instead of through the reader.
    /// </summary>
    protected internal object ReadColumnValue(RowData rrow, int ordinal, int sourceType, bool isUnsigned)
    {
      ColumnValueSlot fd = rrow.j[ordinal];
      ColumnReaderBase converter = this.columnReaders[ordinal];
      if (sourceType == 1 && fd.u < 0)
        return (object) null;
      int u = fd.u;
      int h = fd.H;
      switch (sourceType)
      {
        case 2:
        case 10:
          if (!StringUtil.ParseBoolean((object) this.commandContext.GetDataConnection().GetConnectionProperty("YearIsDateType"), true))
            sourceType = 10;
          break;
        case 3:
          string str = this.GetColumnText(rrow, sourceType, fd);
          try
          {
            return this.proxyClient.V(str, sourceType, -1);
          }
          catch (Exception)
          {
            return (object) (str != null);
          }
      }
      // The reader is reset and pointed at this row's slice on every call, so one reader per
      // column serves every row.
      converter.Reset();
      converter.SetBytes(rrow.P, h, u);
      return converter.GetValue(sourceType);
    }

    /// <summary>
    /// Returns null for source type 1 or for a null column (length -1). A slot whose type byte m is
    /// 16 is decoded by Asn1Reader.t; any other uses the slot's encoding.
    /// </summary>
    private string GetColumnText(RowData rrow, int sourceType, ColumnValueSlot fd)
    {
      string text = null;
      if (sourceType != 1 && fd.u > -1)
      {
        if (16 == fd.m)
          text = Asn1Reader.t(rrow.P, fd.H, fd.u).ToString();
        else
          text = fd.F.GetString(rrow.P, fd.H, fd.u);
      }
      return text;
    }

    /// <summary>
    /// Reads exactly count definition packets, each of which needs a known charset, and then one
    /// trailing packet whose flags set moreResults. An empty packet or an unknown charset throws.
    /// </summary>
    private ColumnDefinition[] ReadColumnDefinitions(int count)
    {
      ExpressionList<ColumnDefinition> definitions = new ExpressionList<ColumnDefinition>();
      Encoding encoding = this.sessionInfo.m();
      for (int index = 0; index < count; ++index)
      {
        byte[] numArray = this.packetStream.V(true);
        int num = numArray == null ? 0 : numArray.Length;
        if (num == 0)
          throw ExceptionFactory.k("QueryResult", "No expected response packet from server.", new object[0]);
        ColumnDefinition definition = PacketHelpers.a((Asn1Reader) new PacketReader(numArray), encoding, false);
        CharsetInfo charsetByName = this.sessionInfo.D(definition.n);
        if (charsetByName == null)
          throw ExceptionFactory.k((string) null, "The Charset {0} is not supported", new object[] { definition.n });
        definition.J(charsetByName);
        definitions.Add(definition);
      }
      if (count > 0)
      {
        byte[] numArray = this.packetStream.V(true);
        int length = numArray == null ? 0 : numArray.Length;
        PacketFlags flags = new PacketFlags();
        PacketUtil.c(numArray, length, flags);
        this.moreResults = (flags.O() & 8) > 0;
      }
      return (ColumnDefinition[]) definitions.W(typeof (ColumnDefinition));
    }

    /// <summary>
    /// Points rowBuffer at the new packet. Only when rowBuffer.h() holds are the slots sized and
    /// each given its column's type byte and encoding, falling back to the session encoding when
    /// the column has no charset.
    /// </summary>
    private void LoadRow(byte[] data)
    {
      this.rowBuffer.P = data;
      if (!this.rowBuffer.h())
        return;
      this.rowBuffer.m(this.columnDefinitions.Length);
      Encoding encoding = this.sessionInfo.m();
      for (int index = 0; index < this.columnDefinitions.Length; ++index)
      {
        ColumnDefinition definition = this.columnDefinitions[index];
        ColumnValueSlot fd = this.rowBuffer.j[index];
        fd.m = definition.i;
        CharsetInfo charset = definition.D();
        if (charset == null)
          fd.F = encoding;
        else
          fd.F = charset.S();
      }
    }

    private bool IsUnsignedColumn(ColumnInfo column)
    {
      if (column == null)
        return false;
      string extraInfo = column.GetExtraInfo("IsUnsigned");
      return StringUtil.ParseBoolean((object) extraInfo, false);
    }
  }
}
