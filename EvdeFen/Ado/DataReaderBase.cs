using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using EvdeFen.Sql;

namespace EvdeFen.Ado {
	/// <summary>
	/// Base of the parts' data readers: a forward DbDataReader over the engine's IResultSet. A result set
	/// that is also an IMultipleResultSet gives the further results of NextResult. The field types
	/// are the part's own (GetFieldType).
	/// </summary>
	public abstract class DataReaderBase : DbDataReader {
		/// <summary>
		/// Invoked once, by the first Close only.
		/// </summary>
		protected EventHandler closedHandler;
		IResultSet results;
		readonly string schemaTableName;
		readonly int behavior;
		ColumnInfo[] columns;
		bool closed;
		bool started;
		bool hasRow;
		/// <summary>
		/// peeked and peekResult hold one row read ahead by HasRows; Read consumes it instead of
		/// calling Next again.
		/// </summary>
		bool peeked;
		bool peekResult;
		int mode;
		bool utcDates;
		EventHandler outputHandler;

		protected DataReaderBase(IResultSet results, string schemaTableName, int behavior) {
			this.results = results;
			this.schemaTableName = schemaTableName;
			this.behavior = behavior;
		}

		/// <summary>Result mode: 1 when the statement runs a stored procedure.</summary>
		protected void SetResultMode(int value) {
			mode = value;
		}

		/// <summary>The handler told when a result carrying output parameters is passed.</summary>
		protected void SetOutputHandler(EventHandler handler) {
			outputHandler = handler;
		}

		/// <summary>Whether dates read are handed out as universal time.</summary>
		protected void SetUtcDates(bool value) {
			utcDates = value;
		}

		/// <summary>Reads the metadata of the first result.</summary>
		protected void ReadMetadata() {
			// A null result set, or null metadata, gives zero columns, never null.
			columns = results == null ? new ColumnInfo[0] : (results.GetMetadata() ?? new ColumnInfo[0]);
		}

		/// <summary>
		/// Loaded on first use; NextResult clears it so the next result's metadata is read afresh.
		/// </summary>
		protected ColumnInfo[] Columns {
			get {
				if (columns == null) {
					ReadMetadata();
				}
				return columns;
			}
		}

		protected int GetDepth() {
			return 0;
		}

		protected int GetFieldCount() {
			// After Close, FieldCount is 0 whatever the metadata says.
			return closed ? 0 : Columns.Length;
		}

		protected bool GetHasRows() {
			if (closed || results == null) {
				return false;
			}
			// Once reading has started, this is true while on a row. Past the end, it looks one
			// row ahead.
			if (started) {
				return hasRow || (!peeked ? Peek() : peekResult);
			}
			// Before the first Read, HasRows advances the result set by one row; that row is what
			// the first Read returns.
			return Peek();
		}

		/// <summary>
		/// Reads at most one row ahead; repeat calls return the cached answer until Read takes it.
		/// </summary>
		bool Peek() {
			if (!peeked) {
				peekResult = results.Next();
				peeked = true;
			}
			return peekResult;
		}

		protected bool GetIsClosed() {
			return closed;
		}

		protected int GetRecordsAffected() {
			// -1 with no result set, as ADO.NET does for row-returning statements.
			return results == null ? -1 : results.GetRowsAffected();
		}

		public override bool Read() {
			if (closed || results == null) {
				return false;
			}
			started = true;
			if (peeked) {
				peeked = false;
				hasRow = peekResult;
			} else {
				// The row peeked by HasRows, if any, is used first; only otherwise does the cursor
				// move.
				hasRow = results.Next();
			}
			return hasRow;
		}

		public override bool NextResult() {
			IMultipleResultSet multiple = results as IMultipleResultSet;
			// A result set that is not an IMultipleResultSet always has exactly one result.
			if (closed || multiple == null || !multiple.NextResult()) {
				return false;
			}
			// The output handler fires only when the new result is a stored-procedure result, and
			// before the state is reset.
			if (multiple.IsSPResult() && outputHandler != null) {
				outputHandler(results, EventArgs.Empty);
			}
			// Resetting these makes the next Read start the new result from its first row, with
			// its own columns.
			columns = null;
			started = false;
			peeked = false;
			hasRow = false;
			return true;
		}

		public override DataTable GetSchemaTable() {
			DataTable table = new DataTable(schemaTableName ?? "SchemaTable");
			table.Columns.Add("ColumnName", typeof(string));
			table.Columns.Add("ColumnOrdinal", typeof(int));
			table.Columns.Add("ColumnSize", typeof(int));
			table.Columns.Add("NumericPrecision", typeof(int));
			table.Columns.Add("NumericScale", typeof(int));
			table.Columns.Add("DataType", typeof(Type));
			table.Columns.Add("ProviderType", typeof(int));
			table.Columns.Add("IsKey", typeof(bool));
			table.Columns.Add("IsUnique", typeof(bool));
			table.Columns.Add("AllowDBNull", typeof(bool));
			table.Columns.Add("IsAutoIncrement", typeof(bool));
			table.Columns.Add("IsReadOnly", typeof(bool));
			table.Columns.Add("BaseTableName", typeof(string));
			table.Columns.Add("BaseColumnName", typeof(string));
			ColumnInfo[] cols = Columns;
			for (int i = 0; i < cols.Length; i++) {
				ColumnInfo c = cols[i];
				// The name comes from GetName, so an alias wins. DataType is the part's field
				// type; ProviderType is the raw data type.
				table.Rows.Add(GetName(i), i, c.GetColumnSize(), c.GetPrecision(), c.GetScale(), GetFieldType(i), c.GetDataType(),
					c.GetIsKey(), c.GetIsKey(), c.GetIsNullable(), c.GetIsAutoIncrement(), c.GetIsReadonly(), c.GetTableName(), c.GetColumnName());
			}
			return table;
		}

		/// <summary>
		/// Repeat calls do nothing. The result set is closed before closedHandler is told.
		/// </summary>
		public override void Close() {
			if (closed) {
				return;
			}
			closed = true;
			if (results != null) {
				results.Close();
			}
			if (closedHandler != null) {
				closedHandler(this, EventArgs.Empty);
			}
		}

		public override string GetName(int ordinal) {
			ColumnInfo c = Columns[ordinal];
			string alias = c.GetColumnAlias();
			// Both a null and an empty alias fall back to the column name.
			return string.IsNullOrEmpty(alias) ? c.GetColumnName() : alias;
		}

		public override object GetValue(int ordinal) {
			// Throws before the first Read, after the last row and after Close, even if HasRows
			// has peeked a row.
			if (!hasRow) {
				throw new InvalidOperationException("No data exists for the row.");
			}
			object value = results.GetValue(ordinal);
			if (value == null) {
				return DBNull.Value;
			}
			// Only Local times are converted; Utc and Unspecified values come back as read.
			if (utcDates && value is DateTime && ((DateTime)value).Kind == DateTimeKind.Local) {
				return ((DateTime)value).ToUniversalTime();
			}
			return value;
		}

		public override int GetValues(object[] values) {
			// Copies min(values.Length, FieldCount) values: a 3-slot array over 5 fields gets 3.
			int count = Math.Min(values.Length, GetFieldCount());
			for (int i = 0; i < count; i++) {
				values[i] = GetValue(i);
			}
			return count;
		}

		public override int GetOrdinal(string name) {
			ColumnInfo[] cols = Columns;
			for (int i = 0; i < cols.Length; i++) {
				// Case-insensitive and alias-aware; with duplicate names, the first ordinal wins.
				if (string.Equals(GetName(i), name, StringComparison.OrdinalIgnoreCase)) {
					return i;
				}
			}
			throw new IndexOutOfRangeException("Column not found: " + name);
		}

		public override bool IsDBNull(int ordinal) {
			// Needs a current row, like GetValue, or it throws.
			return GetValue(ordinal) == DBNull.Value;
		}

		public override string GetDataTypeName(int ordinal) {
			// Gives the CLR type's short name, e.g. "Int32".
			return GetFieldType(ordinal).Name;
		}

		public override bool GetBoolean(int ordinal) {
			// These Convert calls throw InvalidCastException on DBNull, except GetString, which
			// gives "".
			return Convert.ToBoolean(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override byte GetByte(int ordinal) {
			return Convert.ToByte(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override char GetChar(int ordinal) {
			return Convert.ToChar(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override DateTime GetDateTime(int ordinal) {
			return Convert.ToDateTime(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		protected TimeSpan GetTimeSpanValue(int ordinal) {
			object value = GetValue(ordinal);
			// A non-TimeSpan value is read as a date and only its time of day is kept: a value at
			// 14:30 gives 14:30:00.
			return value is TimeSpan ? (TimeSpan)value : Convert.ToDateTime(value, CultureInfo.InvariantCulture).TimeOfDay;
		}

		public override decimal GetDecimal(int ordinal) {
			return Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override double GetDouble(int ordinal) {
			return Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override float GetFloat(int ordinal) {
			return Convert.ToSingle(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override Guid GetGuid(int ordinal) {
			object value = GetValue(ordinal);
			// Anything that is not a Guid is parsed from its string form; text that is not a GUID
			// throws FormatException.
			return value is Guid ? (Guid)value : new Guid(Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		public override short GetInt16(int ordinal) {
			return Convert.ToInt16(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override int GetInt32(int ordinal) {
			return Convert.ToInt32(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override long GetInt64(int ordinal) {
			return Convert.ToInt64(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		protected ushort GetUInt16Value(int ordinal) {
			return Convert.ToUInt16(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		protected uint GetUInt32Value(int ordinal) {
			return Convert.ToUInt32(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		protected ulong GetUInt64Value(int ordinal) {
			return Convert.ToUInt64(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override string GetString(int ordinal) {
			return Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
			byte[] data = (byte[])GetValue(ordinal);
			// A null buffer asks for the total length, as ADO.NET expects.
			if (buffer == null) {
				return data.Length;
			}
			// The count is clipped to what is left: 10 bytes read from offset 8 with length 5 copy
			// 2.
			int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
			Array.Copy(data, dataOffset, buffer, bufferOffset, count);
			return count;
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
			// DBNull reads as "", so a null field has length 0.
			string data = GetString(ordinal);
			if (buffer == null) {
				return data.Length;
			}
			int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
			data.CopyTo((int)dataOffset, buffer, bufferOffset, count);
			return count;
		}

		public virtual List<SQLWarning> GetWarnings() {
			IWarningsSupport warnings = results as IWarningsSupport;
			// Null, not an empty list, when the result set cannot report warnings.
			return warnings == null ? null : warnings.GetWarnings();
		}

		public virtual void ClearWarnings() {
			IWarningsSupport warnings = results as IWarningsSupport;
			if (warnings != null) {
				warnings.ClearWarnings();
			}
		}

		public override IEnumerator GetEnumerator() {
			// The enumerator closes this reader at the end only when the behavior includes
			// CloseConnection.
			return new DbEnumerator(this, (behavior & (int)CommandBehavior.CloseConnection) != 0);
		}

		public override int Depth {
			get { return GetDepth(); }
		}

		public override int FieldCount {
			get { return GetFieldCount(); }
		}

		public override bool HasRows {
			get { return GetHasRows(); }
		}

		public override bool IsClosed {
			get { return GetIsClosed(); }
		}

		public override int RecordsAffected {
			get { return GetRecordsAffected(); }
		}

		public override object this[int ordinal] {
			get { return GetValue(ordinal); }
		}

		public override object this[string name] {
			get { return GetValue(GetOrdinal(name)); }
		}
	}
}
