/*
 * Reads query results from an IResultSet through a base reader type. Each typed getter comes in an
 * ordinal form that forwards to the base and a name form that resolves the column with GetOrdinal
 * and then calls the ordinal form. Beyond the standard ADO.NET getters, it adds signed-byte,
 * unsigned-integer, TimeSpan and big-decimal reads. The finalizer closes the reader, and the
 * Closed event keeps its handlers on the base's Q event.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;

using global::EvdeFen.Sql;

namespace System.Data.CData.MicrosoftProject {
	public class MicrosoftProjectDataReader : cos210O.oc {
    /// <summary>
    /// Internal, so only code inside this assembly creates readers; the behavior flags arrive as a
    /// plain int.
    /// </summary>
    internal MicrosoftProjectDataReader(IResultSet results, string schemaTableName, int behavior) : base(results, schemaTableName, behavior) {
    }
    /// <summary>
    /// Runs Close at finalization, so a reader the caller never closed still goes through the same
    /// close path.
    /// </summary>
    ~MicrosoftProjectDataReader() {
      Close();
    }
    //
    // Events
    //
    public event EventHandler Closed {
      // This property only forwards add and remove; the handlers live on the base's Q event.
      add { Q += value; }
      remove { Q -= value; }
    }

    public override object this[int ordinal] {
			get { return base.GetValue(ordinal); }
		}
    public override object this[string name] {
			// Resolves the name to an ordinal on every access, then reuses the ordinal indexer;
			// each by-name getter below follows the same two-step pattern.
			get { return this[GetOrdinal(name)]; }
		}
    public override int Depth {
			get { return base.b(); }
		}
    public override int FieldCount {
			get { return base.L(); }
		}
    public override bool HasRows {
			get { return base.s(); }
		}
    public override bool IsClosed {
			get { return base.o(); }
		}
    public override int RecordsAffected {
			get { return base.f(); }
		}
    public override int VisibleFieldCount {
			get { return base.VisibleFieldCount; }
		}

    public override bool Read() {
      return base.Read();
    }

    public override bool NextResult() {
      return base.NextResult();
    }

    public override DataTable GetSchemaTable() {
      return base.GetSchemaTable();
    }

		public override void Close() {
      base.Close();
    }

		public override string GetName(int ordinal) {
      return base.GetName(ordinal);
    }

    public override object GetValue(int ordinal) {
      return base.GetValue(ordinal);
    }

		public object GetValue(string name) {
			return GetValue(GetOrdinal(name));
		}

    public override int GetValues(object[] values) {
      return base.GetValues(values);
    }

    public override bool IsDBNull(int ordinal) {
      return base.IsDBNull(ordinal);
    }

		public bool IsDBNull(string name) {
			return IsDBNull(GetOrdinal(name));
		}

    public override Type GetFieldType(int ordinal) {
      return base.GetFieldType(ordinal);
    }

		public Type GetFieldType(string name) {
			return GetFieldType(GetOrdinal(name));
		}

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

    /// <summary>
    /// The byte is reinterpreted, not range-checked: in an unchecked context, 200 reads back as
    /// -56, while 127 stays 127.
    /// </summary>
    public sbyte GetSByte(int ordinal) {
      return (sbyte)base.GetByte(ordinal);
    }

		public sbyte GetSByte(string name) {
			return (sbyte)GetByte(GetOrdinal(name));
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
			return base.c(ordinal);
		}

		public TimeSpan GetTimeSpan(string name) {
			// Calls base.c directly with the resolved ordinal, which gives the same result as the
			// ordinal overload.
			return base.c(GetOrdinal(name));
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


		/// <summary>
		/// DbDataReader has no unsigned getters, so these three are added here and forward to the
		/// base members X, p and D.
		/// </summary>
		public ushort GetUInt16(int ordinal) {
			return base.X(ordinal);
		}

		public ushort GetUInt16(string name) {
			return GetUInt16(GetOrdinal(name));
		}

		public uint GetUInt32(int ordinal) {
			return base.p(ordinal);
		}

		public uint GetUInt32(string name) {
			return GetUInt32(GetOrdinal(name));
		}

		public ulong GetUInt64(int ordinal) {
			return base.D(ordinal);
		}

		public ulong GetUInt64(string name) {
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

    public override long GetBytes(int ordinal, long dataOffset, Byte[] buffer, int bufferOffset, int length) {
      return base.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
    }

		public long GetBytes(string name, long dataOffset, Byte[] buffer, int bufferOffset, int length) {
			return GetBytes(GetOrdinal(name), dataOffset, buffer, bufferOffset, length);
		}

    public override long GetChars(int ordinal, long dataOffset, Char[] buffer, int bufferOffset, int length) {
      return base.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
    }

		public long GetChars(string name, long dataOffset, Char[] buffer, int bufferOffset, int length) {
			return GetChars(GetOrdinal(name), dataOffset, buffer, bufferOffset, length);
		}

		/// <summary>
		/// Each call wraps the base's value in a new big-decimal wrapper, so two calls give two
		/// distinct objects over the same column value.
		/// </summary>
		public CDataBigDecimal GetBigDecimal(int ordinal) {
			return new CDataBigDecimal(base.y(ordinal));
		}

		public CDataBigDecimal GetBigDecimal(string name) {
			return GetBigDecimal(GetOrdinal(name));
		}

		/// <summary>
		/// Returns the base's warning list; ClearWarnings empties it through the base.
		/// </summary>
		public override List<global::EvdeFen.Sql.SQLWarning> GetWarnings() {
			return base.GetWarnings();
		}

		public override void ClearWarnings() {
			base.ClearWarnings();
		}
	}

  /// <summary>
  /// Read-only wrapper around a DecimalText. Scale, precision, sign and text each forward to one
  /// member of the wrapped value, and the internal constructor means only code in this assembly,
  /// such as GetBigDecimal, creates it.
  /// </summary>
  public class CDataBigDecimal {
    private cos210O.DecimalText _bigDecimal;
    internal CDataBigDecimal(cos210O.DecimalText bigDecimal) {
      _bigDecimal = bigDecimal;
    }
    public int GetScale() {
      return _bigDecimal.T();
    }
    public int GetPrecision() {
      return _bigDecimal.p();
    }
    public bool IsPositive() {
      return _bigDecimal.s();
    }
    /// <summary>
    /// Returns the wrapped value's own text form, with no extra formatting.
    /// </summary>
    public override string ToString() {
      return _bigDecimal.ToString();
    }
  }
}
