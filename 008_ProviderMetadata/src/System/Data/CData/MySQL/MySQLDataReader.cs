namespace System.Data.CData.MySQL
{
  using System;
  using System.Collections;
  using System.Data;
  using System.Data.Common;
  using EvdeFen.Sql;
  using ProviderMetadata;

  /// <summary>
  /// Reads the rows of a MySQLCommand's result forward only. Values come from the engine's
  /// result set, a null as DBNull.
  /// </summary>
  public class MySQLDataReader : DbDataReader
  {
    private readonly MySQLCommand command;
    private readonly CommandBehavior behavior;
    private IResultSet resultSet;
    private readonly IDataStatement statement;
    private ColumnInfo[] metadata;
    private bool closed;
    private bool outputRead;

    internal MySQLDataReader(MySQLCommand command, IResultSet resultSet, IDataStatement statement, CommandBehavior behavior)
    {
      this.command = command;
      this.resultSet = resultSet;
      this.statement = statement;
      this.behavior = behavior;
      // A result without metadata gives zero columns rather than null, so FieldCount and
      // GetSchemaTable still work.
      this.metadata = resultSet == null ? new ColumnInfo[0] : (resultSet.GetMetadata() ?? new ColumnInfo[0]);
    }

    public override int Depth
    {
      get { return 0; }
    }

    public override int FieldCount
    {
      get { return metadata.Length; }
    }

    public override bool HasRows
    {
      // Based on the column count, not on rows: a query with columns but no rows reports true.
      get { return metadata.Length > 0; }
    }

    public override bool IsClosed
    {
      get { return closed; }
    }

    public override int RecordsAffected
    {
      // -1 when there is no result.
      get { return resultSet == null ? -1 : resultSet.GetRowsAffected(); }
    }

    public override object this[int ordinal]
    {
      get { return GetValue(ordinal); }
    }

    public override object this[string name]
    {
      get { return GetValue(GetOrdinal(name)); }
    }

    public override bool Read()
    {
      if (closed || resultSet == null)
        return false;
      try
      {
        return resultSet.Next();
      }
      catch (Exception e)
      {
        throw ErrorTranslator.I(e);
      }
    }

    public override bool NextResult()
    {
      // A result that is not an IMultipleResultSet has only the one result.
      IMultipleResultSet results = resultSet as IMultipleResultSet;
      if (closed || results == null)
        return false;
      try
      {
        if (!results.NextResult())
          return false;
      }
      catch (Exception e)
      {
        throw ErrorTranslator.I(e);
      }
      // Metadata is refreshed only after a successful move, so the columns always describe the
      // current result.
      metadata = resultSet.GetMetadata() ?? new ColumnInfo[0];
      return true;
    }

    public override void Close()
    {
      if (closed)
        return;
      // Set first, so a second Close, including the one from Dispose, does nothing even if a step
      // below throws.
      closed = true;
      if (resultSet != null)
      {
        // Output parameters are read before the result closes, since their values come from it.
        if (!outputRead)
        {
          outputRead = true;
          command.ReadOutputParameters(resultSet);
        }
        resultSet.Close();
      }
      if (statement != null)
        statement.Close();
      // Only under CloseConnection does the reader close the connection it ran on.
      if ((behavior & CommandBehavior.CloseConnection) != 0 && command.Connection != null)
        command.Connection.Close();
    }

    public override object GetValue(int ordinal)
    {
      object value;
      try
      {
        value = resultSet.GetValue(ordinal);
      }
      catch (Exception e)
      {
        throw ErrorTranslator.I(e);
      }
      // An IntervalValue is returned as what its GetValue gives.
      DevOpsConnector.IntervalValue dateValue = value as DevOpsConnector.IntervalValue;
      if (dateValue != null)
        return dateValue.GetValue();
      return value ?? DBNull.Value;
    }

    public override int GetValues(object[] values)
    {
      // Fills at most the shorter of the array and the row. Slots past the row are left untouched.
      int count = Math.Min(values.Length, FieldCount);
      for (int i = 0; i < count; i++)
        values[i] = GetValue(i);
      return count;
    }

    public override bool IsDBNull(int ordinal)
    {
      return GetValue(ordinal) == DBNull.Value;
    }

    public override string GetName(int ordinal)
    {
      return metadata[ordinal].GetColumnAlias();
    }

    public override int GetOrdinal(string name)
    {
      for (int i = 0; i < metadata.Length; i++)
      {
        // The first match wins, ignoring case. With duplicate aliases, only the first column can
        // be reached by name.
        if (string.Equals(metadata[i].GetColumnAlias(), name, StringComparison.OrdinalIgnoreCase))
          return i;
      }
      throw new IndexOutOfRangeException("No column named " + name + ".");
    }

    public override string GetDataTypeName(int ordinal)
    {
      return GetFieldType(ordinal).Name;
    }

    /// <summary>
    /// The CLR type of the column's engine type code, which is a DbType value.
    /// </summary>
    public override Type GetFieldType(int ordinal)
    {
      // Codes not listed, such as String or Guid, report string.
      switch ((DbType)metadata[ordinal].GetDataType())
      {
        case DbType.Binary: return typeof(byte[]);
        case DbType.Byte: return typeof(byte);
        case DbType.Boolean: return typeof(bool);
        case DbType.Date:
        case DbType.DateTime: return typeof(DateTime);
        case DbType.Decimal: return typeof(decimal);
        case DbType.Double: return typeof(double);
        case DbType.Int16: return typeof(short);
        case DbType.Int32: return typeof(int);
        case DbType.Int64: return typeof(long);
        case DbType.SByte: return typeof(sbyte);
        case DbType.Single: return typeof(float);
        case DbType.Time: return typeof(TimeSpan);
        case DbType.UInt16: return typeof(ushort);
        case DbType.UInt32: return typeof(uint);
        case DbType.UInt64: return typeof(ulong);
        case DbType.Object: return typeof(object);
        default: return typeof(string);
      }
    }

    public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
    public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
    public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
    public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal)); }
    public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
    public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
    public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
    public override Guid GetGuid(int ordinal) { object v = GetValue(ordinal); return v is Guid ? (Guid)v : new Guid(v.ToString()); }
    public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
    public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
    public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
    public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal)); }

    public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
    {
      // A null buffer asks only for the length, and the whole value is read on each call. Example:
      // 10 bytes, dataOffset 8, length 5 copies 2. An offset past the end copies 0.
      byte[] data = (byte[])GetValue(ordinal);
      if (buffer == null)
        return data.Length;
      int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
      Array.Copy(data, dataOffset, buffer, bufferOffset, count);
      return count;
    }

    public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
    {
      // Follows the same count rule as GetBytes, applied to the value's string form.
      string data = GetString(ordinal);
      if (buffer == null)
        return data.Length;
      int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
      data.CopyTo((int)dataOffset, buffer, bufferOffset, count);
      return count;
    }

    public override IEnumerator GetEnumerator()
    {
      // The enumerator closes the connection with the reader only under CloseConnection.
      return new DbEnumerator(this, (behavior & CommandBehavior.CloseConnection) != 0);
    }

    public override DataTable GetSchemaTable()
    {
      // Only the name, ordinal and CLR type of each column are given.
      DataTable table = new DataTable("SchemaTable");
      table.Columns.Add("ColumnName", typeof(string));
      table.Columns.Add("ColumnOrdinal", typeof(int));
      table.Columns.Add("DataType", typeof(Type));
      for (int i = 0; i < metadata.Length; i++)
        table.Rows.Add(GetName(i), i, GetFieldType(i));
      return table;
    }
  }
}
