using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using EvdeFen.Sql;

namespace System.Data.CData.REST {
    /// <summary>
    /// Represents a forward-only reader of multiple rows of data returned from the data source.
    /// </summary>
    public class RESTDataReader : SharePointConnector.DataReaderBase {
        /// <summary>
        /// Internal, so readers are only built inside this assembly. The arguments are handed to
        /// the base reader unchanged.
        /// </summary>
        internal RESTDataReader(IResultSet results, string schemaTableName, int behavior)
            : base(results, schemaTableName, behavior) { }

        /// <summary>
        /// The finalizer calls Close, so Close can run on the finalizer thread and after the caller
        /// has already closed the reader.
        /// </summary>
        ~RESTDataReader() {
            Close();
        }

        #region Events

        /// <summary>
        /// Notifies the RESTDataReader if the RESTConnection object closes or dispose
        /// </summary>
        /// <remarks>
        /// After RESTConnection closes or disposes, RESTDataReader close also.
        /// </remarks>
        public event EventHandler Closed {
            // Handlers are kept on the base-class closedHandler delegate. Raising them is left to
            // the base reader.
            add { closedHandler += value; }
            remove { closedHandler -= value; }
        }

        #endregion // Events

        #region Attributes

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        /// <param name="ordinal">Column ordinal, the value between 0 and FieldCount - 1</param>
        /// <returns>The value of the specified column</returns>
        public override object this[int ordinal] {
            get {
                // The ordinal indexer is the same as GetValue.
                return GetValue(ordinal);
            }
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column name.
        /// </summary>
        /// <param name="name">Column name</param>
        /// <returns>The value of the specified column</returns>
        public override object this[string name] {
            get {
                // The name is resolved through GetOrdinal, so a missing or differently cased name
                // follows its rules.
                return this[GetOrdinal(name)];
            }
        }

        /// <summary>
        /// Gets the current Depth of nesting for the current row.
        /// </summary>
        public override int Depth {
            get {
                return GetDepth();
            }
        }

        /// <summary>
        /// Gets a value indicating  the number of columns in the result set
        /// </summary>
        public override int FieldCount {
            get {
                return GetFieldCount();
            }
        }

        /// <summary>
        /// Gets a value indicating if the RESTDataReader contains one or more rows.
        /// </summary>
        public override bool HasRows {
            get {
                return GetHasRows();
            }
        }


        /// <summary>
        /// Gets a value inidicating whether the RESTDataReader is closed.
        /// </summary>
        public override bool IsClosed {
            get {
                return GetIsClosed();
            }
        }
        /// <summary>
        /// Gets the number of rows affected by executing a returned statement.
        /// </summary>
        public override int RecordsAffected {
            get {
                return GetRecordsAffected();
            }
        }

        /// <summary>
        /// Gets the number of fields in the ResultSet whose visibility property is set to true
        /// </summary>
        public override int VisibleFieldCount {
            get {
                // Left to the base class, which decides which fields count as visible.
                return base.VisibleFieldCount;
            }
        }

        #endregion Attributes

        #region Methods

        /// <summary>
        /// Advances the RESTDataReader reader to the next record.
        /// </summary>
        public override bool Read() {
            return base.Read();
        }

        /// <summary>
        /// Advances the RESTDataReader reader to the next result when reading the results of batch SQL statements.
        /// </summary>
        public override bool NextResult() {
            return base.NextResult();
        }

        /// <summary>
        /// Returns a DataTable schema that describes the column metadata of the RESTDataReader. 
        /// </summary>
        public override DataTable GetSchemaTable() {
            return base.GetSchemaTable();
        }

        /// <summary>
        /// Closes the RESTDataReader object.
        /// </summary>
        public override void Close() {
            base.Close();
        }

        /// <summary>
        /// Gets the name of the specified column.
        /// </summary>
        public override string GetName(int ordinal) {
            return base.GetName(ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public override object GetValue(int ordinal) {
            return base.GetValue(ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column name.
        /// </summary>
        public object GetValue(string name) {
            // Every name overload resolves the name again on each call. In a read loop, calling
            // GetOrdinal once and using the ordinal overload avoids repeating that lookup.
            return GetValue(GetOrdinal(name));
        }

        /// <summary>
        /// Gets all the attribute columns in the current row.
        /// </summary>
        public override int GetValues(object[] values) {
            return base.GetValues(values);
        }

        /// <summary>
        /// Gets a value which indicates whether the column contains nonexistent or missing values.
        /// </summary>
        public override bool IsDBNull(int ordinal) {
            return base.IsDBNull(ordinal);
        }

        /// <summary>
        /// Gets a value which indicates whether the column contains nonexistent or missing values.
        /// </summary>
        public bool IsDBNull(string name) {
            return IsDBNull(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the type of the object of the specified column.
        /// </summary>
        public override Type GetFieldType(int ordinal) {
            return base.GetFieldType(ordinal);
        }

        /// <summary>
        /// Gets the type of the object of the specified column.
        /// </summary>
        public Type GetFieldType(string name) {
            return GetFieldType(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the data type name of the specified column.
        /// </summary>
        public override string GetDataTypeName(int ordinal) {
            return base.GetDataTypeName(ordinal);
        }

        /// <summary>
        /// Gets the data type name of the specified column.
        /// </summary>
        public string GetDataTypeName(string name) {
            return GetDataTypeName(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public override bool GetBoolean(int ordinal) {
            return base.GetBoolean(ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public bool GetBoolean(string name) {
            return GetBoolean(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public override byte GetByte(int ordinal) {
            return base.GetByte(ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public byte GetByte(string name) {
            return GetByte(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public sbyte GetSByte(int ordinal) {
            // The byte is reinterpreted, not range-checked: 200 becomes -56 and 127 stays 127.
            return (sbyte)base.GetByte(ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column name.
        /// </summary>
        public sbyte GetSByte(string name) {
            // Same reinterpretation as GetSByte(int), after resolving the name.
            return (sbyte)GetByte(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public override char GetChar(int ordinal) {
            return base.GetChar(ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column name.
        /// </summary>
        public char GetChar(string name) {
            return GetChar(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public override DateTime GetDateTime(int ordinal) {
            return base.GetDateTime(ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column name.
        /// </summary>
        public DateTime GetDateTime(string name) {
            return GetDateTime(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public TimeSpan GetTimeSpan(int ordinal) {
            // DbDataReader has no TimeSpan getter, so this goes through the base ReadTimeSpan
            // helper.
            return ReadTimeSpan(ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column name.
        /// </summary>
        public TimeSpan GetTimeSpan(string name) {
            return GetTimeSpan(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public override decimal GetDecimal(int ordinal) {
            return base.GetDecimal(ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column name.
        /// </summary>
        public decimal GetDecimal(string name) {
            return GetDecimal(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public override double GetDouble(int ordinal) {
            return base.GetDouble(ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column name.
        /// </summary>
        public double GetDouble(string name) {
            return GetDouble(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public override float GetFloat(int ordinal) {
            return base.GetFloat(ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column name.
        /// </summary>
        public float GetFloat(string name) {
            return GetFloat(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public override Guid GetGuid(int ordinal) {
            return base.GetGuid(ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column name.
        /// </summary>
        public Guid GetGuid(string name) {
            return GetGuid(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public override short GetInt16(int ordinal) {
            return base.GetInt16(ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column name.
        /// </summary>
        public short GetInt16(string name) {
            return GetInt16(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public override int GetInt32(int ordinal) {
            return base.GetInt32(ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column name.
        /// </summary>
        public int GetInt32(string name) {
            return GetInt32(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public override long GetInt64(int ordinal) {
            return base.GetInt64(ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column name.
        /// </summary>
        public long GetInt64(string name) {
            return GetInt64(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public ushort GetUInt16(int ordinal) {
            // The unsigned getters have no DbDataReader virtuals to override, so they use the base
            // Read helpers.
            return ReadUInt16(ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column name.
        /// </summary>
        public ushort GetUInt16(string name) {
            return GetUInt16(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public uint GetUInt32(int ordinal) {
            return ReadUInt32(ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column name.
        /// </summary>
        public uint GetUInt32(string name) {
            return GetUInt32(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public ulong GetUInt64(int ordinal) {
            return ReadUInt64(ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column name.
        /// </summary>
        public ulong GetUInt64(string name) {
            return GetUInt64(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column ordinal.
        /// </summary>
        public override string GetString(int ordinal) {
            return base.GetString(ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column in its native format given the column name.
        /// </summary>
        public string GetString(string name) {
            return GetString(GetOrdinal(name));
        }

        /// <summary>
        /// Gets the column ordinal, given the name of the column.
        /// </summary>
        public override int GetOrdinal(string name) {
            // All name-based members funnel through here.
            return base.GetOrdinal(name);
        }

        /// <summary>
        /// Reads a stream of bytes from the specified column offset into the buffer as an array, starting at the given buffer offset.
        /// </summary>
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
            // Offsets and length are passed through unchanged, and the base reader returns the
            // count actually read.
            return base.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        /// <summary>
        /// Reads a stream of bytes from the specified column offset into the buffer an array starting at the given buffer offset.
        /// </summary>
        public long GetBytes(string name, long dataOffset, byte[] buffer, int bufferOffset, int length) {
            return GetBytes(GetOrdinal(name), dataOffset, buffer, bufferOffset, length);
        }

        /// <summary>
        /// Reads a stream of characters from the specified column offset into the buffer as an array, starting at the given buffer offset.
        /// </summary>
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
            // Same as GetBytes, counted in characters rather than bytes.
            return base.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        /// <summary>
        /// Reads a stream of characters from the specified column offset into the buffer as an array, starting at the given buffer offset.
        /// </summary>
        public long GetChars(string name, long dataOffset, char[] buffer, int bufferOffset, int length) {
            return GetChars(GetOrdinal(name), dataOffset, buffer, bufferOffset, length);
        }

        /// <summary>
        /// Gets the value of the specified column as a CDataBigDecimal, given the column ordinal.
        /// </summary>
        public CDataBigDecimal GetBigDecimal(int ordinal) {
            // Each call wraps the base value in a new CDataBigDecimal, so two calls give two
            // distinct objects.
            CDataBigDecimal val = new CDataBigDecimal(bigDecimal(ordinal));
            return val;
        }

        /// <summary>
        /// Gets the value of the specified column as a CDataBigDecimal, given the column name.
        /// </summary>
        public CDataBigDecimal GetBigDecimal(string name) {
            // Resolves the name on each call, like the other name overloads.
            CDataBigDecimal val = GetBigDecimal(GetOrdinal(name));
            return val;
        }

        /// <summary>
        /// Retrieves the warnings reported by calls on this reader.
        /// </summary>
        public override List<SQLWarning> GetWarnings() {
            return base.GetWarnings();
        }

        /// <summary>
        /// Clears the warnings reported by calls on this reader.
        /// </summary>
        public override void ClearWarnings() {
            base.ClearWarnings();
        }
        #endregion Methods
    }
}
