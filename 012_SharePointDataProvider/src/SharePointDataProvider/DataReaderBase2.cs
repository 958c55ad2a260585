using System;
using System.Globalization;
using EvdeFen.Sql;

namespace SharePointDataProvider {
	/// <summary>
	/// Base of SharePointDataReader: the shared forward reader over the engine's IResultSet, with
	/// this part's names for its members, field types and decimal values.
	/// </summary>
	public abstract class DataReaderBase2 : EvdeFen.Ado.DataReaderBase {
		internal EventHandler f {
			get { return closedHandler; }
			set { closedHandler = value; }
		}

		internal DataReaderBase2(IResultSet results, string schemaTableName, int behavior) : base(results, schemaTableName, behavior) {
		}

		/// <summary>Reads the metadata of the first result.</summary>
		internal void E() {
			ReadMetadata();
		}

		internal int t() {
			return GetDepth();
		}

		internal int N() {
			return GetFieldCount();
		}

		internal bool A() {
			return GetHasRows();
		}

		internal bool w() {
			return GetIsClosed();
		}

		internal int B() {
			return GetRecordsAffected();
		}

		public override Type GetFieldType(int ordinal) {
			return TypeMapper.GetClrType(Columns[ordinal].GetDataType());
		}

		internal TimeSpan p(int ordinal) {
			return GetTimeSpanValue(ordinal);
		}

		internal BigDecimalValue t(int ordinal) {
			return new BigDecimalValue(Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture));
		}

		internal ushort B(int ordinal) {
			return GetUInt16Value(ordinal);
		}

		internal uint l(int ordinal) {
			return GetUInt32Value(ordinal);
		}

		internal ulong A(int ordinal) {
			return GetUInt64Value(ordinal);
		}
	}
}
