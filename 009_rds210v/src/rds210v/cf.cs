using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using EvdeFen.Sql;

namespace rds210v {
  /// <summary>
  /// Reader base over an engine result set (IResultSet). The Get...Core methods give the field count,
  /// depth, has-rows, is-closed and records-affected values; ClosedHandlers holds the Closed handlers.
  /// Typed getters convert the current value with the invariant culture.
  /// </summary>
  public abstract class cf : DbDataReader {
    private readonly IResultSet results;
    private readonly string schemaTableName;
    private readonly int behavior;
    private readonly ColumnInfo[] metadata;
    private bool closed;
    private bool onRow;
    private bool? hasRows;
    internal EventHandler ClosedHandlers;
    private readonly List<SQLWarning> warnings = new List<SQLWarning>();

    internal cf(IResultSet results, string schemaTableName, int behavior) {
      this.results = results;
      this.schemaTableName = schemaTableName;
      this.behavior = behavior;
      // A null result set gives zero columns, so Read, HasRows and FieldCount all behave as for an
      // empty result.
      this.metadata = results == null ? new ColumnInfo[0] : results.GetMetadata();
    }

    internal int GetFieldCountCore() {
      return metadata.Length;
    }

    internal int GetDepthCore() {
      // Result sets are never nested, so the depth is always 0.
      return 0;
    }

    /// <summary>
    /// Worked out once and then cached. The probe moves the cursor, so Absolute(-1) is called right
    /// after it, before any Read.
    /// </summary>
    internal bool GetHasRowsCore() {
      if (hasRows == null) {
        if (results == null || metadata.Length == 0)
          hasRows = false;
        else {
          hasRows = results.Absolute(0);
          results.Absolute(-1);
        }
      }
      return hasRows.Value;
    }

    internal bool GetIsClosedCore() {
      return closed;
    }

    /// <summary>
    /// -1 when there is no result set, the usual ADO.NET value for "not applicable".
    /// </summary>
    internal int GetRecordsAffectedCore() {
      return results == null ? -1 : results.GetRowsAffected();
    }

    public override bool Read() {
      if (closed)
        throw new InvalidOperationException("The reader is closed.");
      // onRow gates GetValue. It turns false once the rows run out, so no values can be read past
      // the end.
      onRow = results != null && metadata.Length > 0 && results.Next();
      return onRow;
    }

    /// <summary>
    /// A reader holds only one result set.
    /// </summary>
    public override bool NextResult() {
      return false;
    }

    /// <summary>
    /// A second call returns at once. The order is: results, then Closed handlers, then the
    /// connection, so handlers still run before the connection closes.
    /// </summary>
    public override void Close() {
      if (closed)
        return;
      closed = true;
      if (results != null)
        results.Close();
      if (ClosedHandlers != null)
        ClosedHandlers(this, EventArgs.Empty);
      // The connection is closed only when CloseConnection was requested and a Connection was
      // assigned.
      if ((behavior & (int)CommandBehavior.CloseConnection) != 0 && Connection != null)
        Connection.Close();
    }

    /// <summary>Connection closed with the reader under CommandBehavior.CloseConnection.</summary>
    internal DbConnection Connection;

    /// <summary>
    /// The column types of ODataResultSet come first. Otherwise the engine type code is read as a
    /// DbType, and any code not listed maps to string.
    /// </summary>
    private Type TypeOf(int ordinal) {
      System.Data.CData.OData.ODataResultSet own = results as System.Data.CData.OData.ODataResultSet;
      if (own != null)
        return own.GetColumnType(ordinal);
      switch ((DbType)metadata[ordinal].GetDataType()) {
        case DbType.Int32: return typeof(int);
        case DbType.Int64: return typeof(long);
        case DbType.Int16: return typeof(short);
        case DbType.Boolean: return typeof(bool);
        case DbType.Decimal: return typeof(decimal);
        case DbType.Double: return typeof(double);
        case DbType.DateTime: return typeof(DateTime);
        case DbType.Guid: return typeof(Guid);
        case DbType.Binary: return typeof(byte[]);
        default: return typeof(string);
      }
    }

    /// <summary>
    /// Key columns are reported as not nullable and all others as nullable. A missing table name
    /// falls back to the reader's schemaTableName.
    /// </summary>
    public override DataTable GetSchemaTable() {
      DataTable t = new DataTable("SchemaTable");
      t.Columns.Add("ColumnName", typeof(string));
      t.Columns.Add("ColumnOrdinal", typeof(int));
      t.Columns.Add("ColumnSize", typeof(int));
      t.Columns.Add("DataType", typeof(Type));
      t.Columns.Add("BaseTableName", typeof(string));
      t.Columns.Add("BaseColumnName", typeof(string));
      t.Columns.Add("IsKey", typeof(bool));
      t.Columns.Add("IsUnique", typeof(bool));
      t.Columns.Add("AllowDBNull", typeof(bool));
      t.Columns.Add("IsReadOnly", typeof(bool));
      t.Columns.Add("IsAutoIncrement", typeof(bool));
      t.Columns.Add("IsRowVersion", typeof(bool));
      t.Columns.Add("IsLong", typeof(bool));
      t.Columns.Add("IsExpression", typeof(bool));
      for (int i = 0; i < metadata.Length; i++)
        t.Rows.Add(metadata[i].GetColumnName(), i, metadata[i].GetColumnSize(), TypeOf(i), metadata[i].GetTableName() ?? schemaTableName, metadata[i].GetColumnName(),
          metadata[i].GetIsKey(), false, !metadata[i].GetIsKey(), metadata[i].GetIsReadonly(), metadata[i].GetIsAutoIncrement(), false, false, false);
      return t;
    }

    public override string GetName(int ordinal) {
      return metadata[ordinal].GetColumnName();
    }

    /// <summary>
    /// The match ignores case and the first one wins; an unknown name throws
    /// IndexOutOfRangeException, as DbDataReader callers expect.
    /// </summary>
    public override int GetOrdinal(string name) {
      for (int i = 0; i < metadata.Length; i++)
        if (string.Equals(metadata[i].GetColumnName(), name, StringComparison.OrdinalIgnoreCase))
          return i;
      throw new IndexOutOfRangeException("No column named " + name + ".");
    }

    public override object GetValue(int ordinal) {
      if (!onRow)
        throw new InvalidOperationException("No current row.");
      object v = results.GetValue(ordinal);
      // Engine nulls become DBNull.Value, as ADO.NET readers return them.
      return v ?? DBNull.Value;
    }

    public override int GetValues(object[] values) {
      // Fills only as many slots as both the array and the row have, and returns that count; e.g.
      // a 3-slot array on a 5-column row gets 3.
      int n = Math.Min(values.Length, metadata.Length);
      for (int i = 0; i < n; i++)
        values[i] = GetValue(i);
      return n;
    }

    public override bool IsDBNull(int ordinal) {
      return GetValue(ordinal) is DBNull;
    }

    public override Type GetFieldType(int ordinal) {
      return TypeOf(ordinal);
    }

    public override string GetDataTypeName(int ordinal) {
      return TypeOf(ordinal).Name;
    }

    /// <summary>
    /// A null throws instead of turning into a default. A value already of type T is returned as it
    /// is; anything else goes through Convert.ChangeType with the invariant culture, so "1.5" reads
    /// as 1.5 whatever the thread culture.
    /// </summary>
    private T As<T>(int ordinal) {
      object v = GetValue(ordinal);
      if (v is DBNull)
        throw new FormatException("The value at " + ordinal + " is null.");
      if (v is T)
        return (T)v;
      return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
    }

    public override bool GetBoolean(int ordinal) { return As<bool>(ordinal); }
    public override byte GetByte(int ordinal) { return As<byte>(ordinal); }
    public override char GetChar(int ordinal) { return As<char>(ordinal); }
    public override DateTime GetDateTime(int ordinal) { return As<DateTime>(ordinal); }
    public override decimal GetDecimal(int ordinal) { return As<decimal>(ordinal); }
    public override double GetDouble(int ordinal) { return As<double>(ordinal); }
    public override float GetFloat(int ordinal) { return As<float>(ordinal); }
    public override short GetInt16(int ordinal) { return As<short>(ordinal); }
    public override int GetInt32(int ordinal) { return As<int>(ordinal); }
    public override long GetInt64(int ordinal) { return As<long>(ordinal); }
    public override string GetString(int ordinal) { return As<string>(ordinal); }

    public override Guid GetGuid(int ordinal) {
      object v = GetValue(ordinal);
      // A native Guid passes through; any other value is parsed from its string form.
      return v is Guid ? (Guid)v : new Guid(As<string>(ordinal));
    }

    internal TimeSpan ReadTimeSpan(int ordinal) {
      object v = GetValue(ordinal);
      // Strings are parsed with the invariant culture, e.g. "01:30:00" gives 90 minutes.
      return v is TimeSpan ? (TimeSpan)v : TimeSpan.Parse(As<string>(ordinal), CultureInfo.InvariantCulture);
    }

    internal ushort ReadUInt16(int ordinal) { return As<ushort>(ordinal); }
    internal uint ReadUInt32(int ordinal) { return As<uint>(ordinal); }
    internal ulong ReadUInt64(int ordinal) { return As<ulong>(ordinal); }

    internal BigDecimalValue ReadBigDecimal(int ordinal) {
      return new BigDecimalValue(As<decimal>(ordinal));
    }

    /// <summary>
    /// A null buffer asks only for the total length. Otherwise at most length bytes are copied from
    /// dataOffset; e.g. 10 bytes, offset 8 and length 5 copy 2.
    /// </summary>
    public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
      byte[] data = As<byte[]>(ordinal);
      if (buffer == null)
        return data.Length;
      int n = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
      Array.Copy(data, dataOffset, buffer, bufferOffset, n);
      return n;
    }

    /// <summary>
    /// Same rules as GetBytes, applied to the characters of the string value.
    /// </summary>
    public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
      string data = As<string>(ordinal);
      if (buffer == null)
        return data.Length;
      int n = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
      data.CopyTo((int)dataOffset, buffer, bufferOffset, n);
      return n;
    }

    public override IEnumerator GetEnumerator() {
      return new DbEnumerator(this);
    }

    public override object this[int ordinal] {
      get { return GetValue(ordinal); }
    }

    public override object this[string name] {
      get { return GetValue(GetOrdinal(name)); }
    }

    public override int Depth { get { return GetDepthCore(); } }
    public override int FieldCount { get { return GetFieldCountCore(); } }
    public override bool HasRows { get { return GetHasRowsCore(); } }
    public override bool IsClosed { get { return GetIsClosedCore(); } }
    public override int RecordsAffected { get { return GetRecordsAffectedCore(); } }

    /// <summary>
    /// Returns the live list, so changes the caller makes show in later calls.
    /// </summary>
    public virtual List<SQLWarning> GetWarnings() {
      return warnings;
    }

    public virtual void ClearWarnings() {
      warnings.Clear();
    }
  }
}
