using System;
using System.Data;
using System.Globalization;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>
	/// Base of MicrosoftProjectDataReader: the shared forward reader over the engine's IResultSet,
	/// with this part's names for its members, field types and decimal values.
	/// </summary>
	public abstract class oc : EvdeFen.Ado.DataReaderBase {
		internal EventHandler Q {
			get { return closedHandler; }
			set { closedHandler = value; }
		}

		internal oc(IResultSet results, string schemaTableName, int behavior) : base(results, schemaTableName, behavior) {
		}

		/// <summary>Result mode: 1 when the statement runs a stored procedure.</summary>
		internal void L(int value) {
			SetResultMode(value);
		}

		/// <summary>The handler told when a result carrying output parameters is passed.</summary>
		internal void H(EventHandler handler) {
			SetOutputHandler(handler);
		}

		/// <summary>The connection's format settings: dates are handed out as universal time unless they follow the local culture.</summary>
		internal void E(ProjectDataConnectionBase.FormatSettings settings) {
			SetUtcDates(settings != null && !settings.t);
		}

		/// <summary>Reads the metadata of the first result.</summary>
		internal void W() {
			ReadMetadata();
		}

		internal int b() {
			return GetDepth();
		}

		internal int L() {
			return GetFieldCount();
		}

		internal bool s() {
			return GetHasRows();
		}

		internal bool o() {
			return GetIsClosed();
		}

		internal int f() {
			return GetRecordsAffected();
		}

		public override Type GetFieldType(int ordinal) {
			return FieldType(Columns[ordinal].GetDataType());
		}

		/// <summary>The CLR type of an engine data type number (a DbType).</summary>
		internal static Type FieldType(int dataType) {
			switch (OperationHelpers.HO(dataType)) {
				case DbType.Boolean: return typeof(bool);
				case DbType.Byte: return typeof(byte);
				case DbType.SByte: return typeof(sbyte);
				case DbType.Int16: return typeof(short);
				case DbType.UInt16: return typeof(ushort);
				case DbType.Int32: return typeof(int);
				case DbType.UInt32: return typeof(uint);
				case DbType.Int64: return typeof(long);
				case DbType.UInt64: return typeof(ulong);
				case DbType.Single: return typeof(float);
				case DbType.Double: return typeof(double);
				case DbType.Decimal: case DbType.Currency: case DbType.VarNumeric: return typeof(decimal);
				case DbType.Date: case DbType.DateTime: case DbType.DateTime2: return typeof(DateTime);
				case DbType.Time: return typeof(TimeSpan);
				case DbType.Guid: return typeof(Guid);
				case DbType.Binary: return typeof(byte[]);
				case DbType.String: case DbType.StringFixedLength: case DbType.AnsiString: case DbType.AnsiStringFixedLength: return typeof(string);
			}
			return typeof(object);
		}

		internal TimeSpan c(int ordinal) {
			return GetTimeSpanValue(ordinal);
		}

		internal DecimalText y(int ordinal) {
			return new DecimalText(Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture));
		}

		internal ushort X(int ordinal) {
			return GetUInt16Value(ordinal);
		}

		internal uint p(int ordinal) {
			return GetUInt32Value(ordinal);
		}

		internal ulong D(int ordinal) {
			return GetUInt64Value(ordinal);
		}
	}
}
