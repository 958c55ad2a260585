using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using EvdeFen.Sql;

namespace SharePointDataProvider {
	/// <summary>
	/// Base of SharePointDataReader: a forward DbDataReader over the engine's IResultSet. A result set
	/// that is also an IMultipleResultSet gives the further results of NextResult.
	/// </summary>
	public abstract class DataReaderBase2 : DbDataReader {
		internal EventHandler f;
		IResultSet results;
		readonly string schemaTableName;
		readonly int behavior;
		ColumnInfo[] columns;
		bool closed;
		bool started;
		bool hasRow;
		bool peeked;
		bool peekResult;

		internal DataReaderBase2(IResultSet results, string schemaTableName, int behavior) {
			this.results = results;
			this.schemaTableName = schemaTableName;
			this.behavior = behavior;
		}

		/// <summary>Reads the metadata of the first result.</summary>
		internal void E() {
			columns = results == null ? new ColumnInfo[0] : (results.GetMetadata() ?? new ColumnInfo[0]);
		}

		ColumnInfo[] Columns {
			get {
				if (columns == null) {
					E();
				}
				return columns;
			}
		}

		internal int t() {
			return 0;
		}

		internal int N() {
			return closed ? 0 : Columns.Length;
		}

		internal bool A() {
			if (closed || results == null) {
				return false;
			}
			if (started) {
				return hasRow || (!peeked ? Peek() : peekResult);
			}
			return Peek();
		}

		bool Peek() {
			if (!peeked) {
				peekResult = results.Next();
				peeked = true;
			}
			return peekResult;
		}

		internal bool w() {
			return closed;
		}

		internal int B() {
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
				hasRow = results.Next();
			}
			return hasRow;
		}

		public override bool NextResult() {
			IMultipleResultSet multiple = results as IMultipleResultSet;
			if (closed || multiple == null || !multiple.NextResult()) {
				return false;
			}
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
				table.Rows.Add(GetName(i), i, c.GetColumnSize(), c.GetPrecision(), c.GetScale(), GetFieldType(i), c.GetDataType(),
					c.GetIsKey(), c.GetIsKey(), c.GetIsNullable(), c.GetIsAutoIncrement(), c.GetIsReadonly(), c.GetTableName(), c.GetColumnName());
			}
			return table;
		}

		public override void Close() {
			if (closed) {
				return;
			}
			closed = true;
			if (results != null) {
				results.Close();
			}
			if (f != null) {
				f(this, EventArgs.Empty);
			}
		}

		public override string GetName(int ordinal) {
			ColumnInfo c = Columns[ordinal];
			string alias = c.GetColumnAlias();
			return string.IsNullOrEmpty(alias) ? c.GetColumnName() : alias;
		}

		public override object GetValue(int ordinal) {
			if (!hasRow) {
				throw new InvalidOperationException("No data exists for the row.");
			}
			object value = results.GetValue(ordinal);
			if (value == null) {
				return DBNull.Value;
			}
			return value;
		}

		public override int GetValues(object[] values) {
			int count = Math.Min(values.Length, N());
			for (int i = 0; i < count; i++) {
				values[i] = GetValue(i);
			}
			return count;
		}

		public override int GetOrdinal(string name) {
			ColumnInfo[] cols = Columns;
			for (int i = 0; i < cols.Length; i++) {
				if (string.Equals(GetName(i), name, StringComparison.OrdinalIgnoreCase)) {
					return i;
				}
			}
			throw new IndexOutOfRangeException("Column not found: " + name);
		}

		public override bool IsDBNull(int ordinal) {
			return GetValue(ordinal) == DBNull.Value;
		}

		public override Type GetFieldType(int ordinal) {
			return TypeMapper.GetClrType(Columns[ordinal].GetDataType());
		}

		public override string GetDataTypeName(int ordinal) {
			return GetFieldType(ordinal).Name;
		}

		public override bool GetBoolean(int ordinal) {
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

		internal TimeSpan p(int ordinal) {
			object value = GetValue(ordinal);
			return value is TimeSpan ? (TimeSpan)value : Convert.ToDateTime(value, CultureInfo.InvariantCulture).TimeOfDay;
		}

		public override decimal GetDecimal(int ordinal) {
			return Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		internal BigDecimalValue t(int ordinal) {
			return new BigDecimalValue(Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture));
		}

		public override double GetDouble(int ordinal) {
			return Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override float GetFloat(int ordinal) {
			return Convert.ToSingle(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override Guid GetGuid(int ordinal) {
			object value = GetValue(ordinal);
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

		internal ushort B(int ordinal) {
			return Convert.ToUInt16(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		internal uint l(int ordinal) {
			return Convert.ToUInt32(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		internal ulong A(int ordinal) {
			return Convert.ToUInt64(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override string GetString(int ordinal) {
			return Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture);
		}

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
			byte[] data = (byte[])GetValue(ordinal);
			if (buffer == null) {
				return data.Length;
			}
			int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
			Array.Copy(data, dataOffset, buffer, bufferOffset, count);
			return count;
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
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
			return warnings == null ? null : warnings.GetWarnings();
		}

		public virtual void ClearWarnings() {
			IWarningsSupport warnings = results as IWarningsSupport;
			if (warnings != null) {
				warnings.ClearWarnings();
			}
		}

		public override IEnumerator GetEnumerator() {
			return new DbEnumerator(this, (behavior & (int)CommandBehavior.CloseConnection) != 0);
		}

		public override int Depth {
			get { return t(); }
		}

		public override int FieldCount {
			get { return N(); }
		}

		public override bool HasRows {
			get { return A(); }
		}

		public override bool IsClosed {
			get { return w(); }
		}

		public override int RecordsAffected {
			get { return B(); }
		}

		public override object this[int ordinal] {
			get { return GetValue(ordinal); }
		}

		public override object this[string name] {
			get { return GetValue(GetOrdinal(name)); }
		}
	}
}
