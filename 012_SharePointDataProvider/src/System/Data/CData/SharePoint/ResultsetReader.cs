using System;
using System.Data.CData.SharePoint;
using System.Data.Common;
using SharePointDataProvider;
using EvdeFen.Sql;

#pragma warning disable CS0219
#pragma warning disable CS0414
#pragma warning disable CS0162

namespace System.Data.CData.SharePoint {
	/// <summary>
	/// Public reader over DataReaderBase2. Most members forward to the base class, and each by-name
	/// overload resolves the ordinal through GetOrdinal first.
	/// </summary>
	public class SharePointDataReader : DataReaderBase2 {

		
		internal SharePointDataReader(global::EvdeFen.Sql.IResultSet results, string schemaTableName, int behavior)
			: base(results, schemaTableName, behavior)
		{
		}



	

		/// <summary>
		/// Finalizer
		/// </summary>
		~SharePointDataReader()
		{
			// Runs Close when the reader is collected. Nothing here suppresses finalization, so
			// Close can also run here after an explicit Close.
			Close();
		}




        /// <summary>
        /// Occurs when the close command of the datareader is executed.
        /// </summary>
        public event System.EventHandler Closed
        {
		    add {f += value; }
		    remove { f -= value; }
		}


		/// <summary>
		/// Gets the value of a column in its native format.
		/// </summary>
		/// <param name="ordinal">column index</param>
		/// <returns>value</returns>
		public override object this[int ordinal] {
			get {
                return this.GetValue(ordinal);
			}
		}


		public override object this[string name] {
			get {
				// An unknown name fails in GetOrdinal before any value is read.
				return this[GetOrdinal(name)];
			}
		}

		/// <summary>
		/// Gets the depth of nesting for the current row.
		/// </summary>
		public override int Depth {
			get {
                return t();
			}
		}


		/// <summary>
		/// Gets the number of columns in the resultset.
		/// </summary>
		public override int FieldCount {
			get {
                return N();
			}
		}
        


		/// <summary>
		/// Gets a value indicating whether the DataReader contains one or more rows.
		/// </summary>
		public override bool HasRows {
			get {
                return A();
			}
		}



		public override bool IsClosed {
			get {
                return w();
			}
		}


		/// <summary>
		/// Gets the number of inserted, updated, and deleted rows.
		/// </summary>
		public override int RecordsAffected {
			get {
                return B();
			}
		}


		/// <summary>
		/// Gets the number of visible fields in the resultset.
		/// </summary>
		public override int VisibleFieldCount {
			get {
                return base.VisibleFieldCount;
			}
		}
		

		/// <summary>
		/// Advances the reader to the next record in a result set.
		/// </summary>
		/// <returns>True if there are more rows; otherwise false.</returns>
		public override bool Read() {
			return base.Read();
		}


		public override bool NextResult() {
            return base.NextResult();
		}
		
	
		
		/// <summary>
		/// Returns a DataTable that describes the column metadata of the data reader.
		/// </summary>
		/// <returns>A DataTable that describes the column metadata.</returns>
		public override DataTable GetSchemaTable() {
            return base.GetSchemaTable();
		}



		/// <summary>
		/// Closes the data reader.
		/// </summary>
		public override void Close() {
			base.Close();
		}
		


		/// <summary>
		/// Gets the name of the column, given the zero-based column ordinal.
		/// </summary>
		/// <param name="ordinal">The zero-based column ordinal.</param>
		/// <returns>The name of the specified column.</returns>
		public override string GetName(int ordinal) {
			return base.GetName(ordinal);
		}


        /// <summary>
        /// Gets the value of a column in its native format.
        /// </summary>
        /// <param name="ordinal">Column Index</param>
        /// <returns>Value</returns>
        public override object GetValue(int ordinal) {
            return base.GetValue(ordinal);
        }


        /// <summary>
        /// Gets the value of a column in its native format.
        /// </summary>
        /// <param name="name">Column Name</param>
        /// <returns>Value</returns>
        public object GetValue(string name) {
            return GetValue(GetOrdinal(name));
        }



		
		/// <summary>
		/// Gets all attribute columns in the collection for the current row.
		/// </summary>
		/// <param name="values">values</param>
		/// <returns>Int32</returns>
		public override int GetValues(object[] values) {
			return base.GetValues(values);
		}
		

		/// <summary>
		/// Gets a value that indicates whether the column contains nonexistent or missing values.
		/// </summary>
		/// <param name="ordinal">Column Index</param>
		/// <returns>True if the specified column value is equivalent to DBNull.Value; otherwise false.</returns>
		public override bool IsDBNull(int ordinal) {
			return base.IsDBNull(ordinal);
		}


		public bool IsDBNull(string name) {
			return IsDBNull(GetOrdinal(name));
		}



		/// <summary>
		/// Gets the Type that is the data type of the object.
		/// </summary>
		/// <param name="ordinal">The column ordinal</param>
		/// <returns>Type</returns>
		public override Type GetFieldType(int ordinal) {
			return base.GetFieldType(ordinal);
		}


		public Type GetFieldType(string name) {
			return GetFieldType(GetOrdinal(name));
		}



		/// <summary>
		/// Gets the name Provider-Specific of the column data type.
		/// </summary>
		/// <param name="ordinal">The column ordinal</param>
		/// <returns>name</returns>
		public override string GetDataTypeName(int ordinal) {
			return base.GetDataTypeName(ordinal);
		}



		public string GetDataTypeName(string name) {
			return GetDataTypeName(GetOrdinal(name));
		}



		public override bool GetBoolean(int ordinal) {
			return base.GetBoolean(ordinal);
		}


		public bool GetBoolean(string name) {
			return GetBoolean(GetOrdinal(name));
		}



		public override byte GetByte(int ordinal) {
			return base.GetByte(ordinal);
		}


		public byte GetByte(string name) {
			return GetByte(GetOrdinal(name));
		}

		public sbyte GetSByte(int ordinal) {
			// The byte is reinterpreted rather than range-checked; in the default unchecked
			// context, 200 becomes -56.
			return (sbyte) base.GetByte(ordinal);
		}


		public sbyte GetSByte(string name) {
			// Same reinterpretation as above, with the ordinal found by name.
			return (sbyte) GetByte(GetOrdinal(name));
		}



		public override char GetChar(int ordinal) {
			return base.GetChar(ordinal);
		}



		public char GetChar(string name) {
			return GetChar(GetOrdinal(name));
		}



		public override DateTime GetDateTime(int ordinal) {
			return base.GetDateTime(ordinal);
		}


		public DateTime GetDateTime(string name) {
			return GetDateTime(GetOrdinal(name));
		}



		public TimeSpan GetTimeSpan(int ordinal) {
			// TimeSpan and the unsigned getters have no DbDataReader counterpart, so they exist
			// only on this type and call base helpers directly.
			return p(ordinal);
		}


		public TimeSpan GetTimeSpan(string name) {
			return p(GetOrdinal(name));
		}



		public override decimal GetDecimal(int ordinal) {
			return base.GetDecimal(ordinal);
		}


		public decimal GetDecimal(string name) {
			return GetDecimal(GetOrdinal(name));
		}



		public override double GetDouble(int ordinal) {
			return base.GetDouble(ordinal);
		}


		public double GetDouble(string name) {
			return GetDouble(GetOrdinal(name));
		}



		public override float GetFloat(int ordinal) {
			return base.GetFloat(ordinal);
		}


		public float GetFloat(string name) {
			return GetFloat(GetOrdinal(name));
		}



		public override Guid GetGuid(int ordinal) {
			return base.GetGuid(ordinal);
		}



		public Guid GetGuid(string name) {
			return GetGuid(GetOrdinal(name));
		}



		public override short GetInt16(int ordinal) {
			return base.GetInt16(ordinal);
		}


		public short GetInt16(string name) {
			return GetInt16(GetOrdinal(name));
		}



		public override int GetInt32(int ordinal) {
			return base.GetInt32(ordinal);
		}


		public int GetInt32(string name) {
			return GetInt32(GetOrdinal(name));
		}
		
		

		public override long GetInt64(int ordinal) {
			return base.GetInt64(ordinal);
		}


		public long GetInt64(string name) {
			return GetInt64(GetOrdinal(name));
		}



		public UInt16 GetUInt16(int ordinal) {
			return B(ordinal);
		}


		public UInt16 GetUInt16(string name) {
			return GetUInt16(GetOrdinal(name));
		}



		public UInt32 GetUInt32(int ordinal) {
			return l(ordinal);
		}


		public UInt32 GetUInt32(string name) {
			return GetUInt32(GetOrdinal(name));
		}


		public UInt64 GetUInt64(int ordinal) {
			return A(ordinal);
		}


		public UInt64 GetUInt64(string name) {
			return GetUInt64(GetOrdinal(name));
		}



		public override string GetString(int ordinal) {
			return base.GetString(ordinal);
		}


		public string GetString(string name) {
			return GetString(GetOrdinal(name));
		}



		public override int GetOrdinal(string name) {
			return base.GetOrdinal(name);
		}



		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
			return base.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
		}


		public long GetBytes(string name, long dataOffset, byte[] buffer, int bufferOffset, int length) {
			return GetBytes(GetOrdinal(name), dataOffset, buffer, bufferOffset, length);
		}
		
		
		
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
			return base.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
		}


		public long GetChars(string name, long dataOffset, char[] buffer, int bufferOffset, int length) {
			return GetChars(GetOrdinal(name), dataOffset, buffer, bufferOffset, length);
		}



		/// <summary>
		/// Returns the big decimal value of the specified field.
		/// </summary>
		/// <param name="ordinal">The zero-based index of the column.</param>
		/// <returns>The value of the specified field as a CDataBigDecimal.</returns>
        public CDataBigDecimal GetBigDecimal(int ordinal) {
			// Each call wraps the value in a new CDataBigDecimal, so separate calls never share an
			// instance.
			return new CDataBigDecimal(t(ordinal));
		}


		/// <summary>
		/// Returns the big decimal value of the specified field.
		/// </summary>
		/// <param name="name">The name of the column.</param>
		/// <returns>The value of the specified field as a CDataBigDecimal.</returns>
        public CDataBigDecimal GetBigDecimal(string name) {
			return GetBigDecimal(GetOrdinal(name));
		}
		

        /// <summary>
        /// Retrieves a list of warnings from the three most recent operations.
        /// </summary>
        /// <returns>The list of warnings.</returns>
        public override System.Collections.Generic.List<global::EvdeFen.Sql.SQLWarning> GetWarnings() {
            // The list comes from the base class unchanged.
            return base.GetWarnings();
        }
		

		/// <summary>
		/// Deletes all warnings.
		/// </summary>
		public override void ClearWarnings() {
			base.ClearWarnings();
		}

	}


	/// <summary>
	/// Used to wrap a big decimal value.
	/// </summary>
	public class CDataBigDecimal {
		/// <summary>
		/// Read-only wrapper. Only code in this assembly can construct it, and each accessor
		/// forwards to the wrapped value.
		/// </summary>
		BigDecimalValue _bigDecimal;

		internal CDataBigDecimal(BigDecimalValue bigDecimal) {
			_bigDecimal = bigDecimal;
		}
		
		/// <summary>
		/// The scale.
		/// </summary>
		/// <returns></returns>
		public int GetScale() {
			return _bigDecimal.w();
		}


		/// <summary>
		/// The precision.
		/// </summary>
		/// <returns></returns>
		public int GetPrecision() {
			return _bigDecimal.j();
		}


		/// <summary>
		/// Is positive.
		/// </summary>
		/// <returns></returns>
		public bool IsPositive() {
			return _bigDecimal.d();
		}


		/// <summary>
		/// The cleaned string value.
		/// </summary>
		/// <returns></returns>
		public override String ToString() {
			return _bigDecimal.ToString();
		}
	}
}
