using System;
using System.Globalization;
using EvdeFen.Sql;

namespace dcp210L {
	/// <summary>
	/// Base of AccessDataReader: the shared forward reader over the engine's IResultSet, with this
	/// part's field types and decimal values.
	/// </summary>
	public abstract partial class DataReaderBase : EvdeFen.Ado.DataReaderBase {
		internal DataReaderBase(IResultSet results, string schemaTableName, int behavior) : base(results, schemaTableName, behavior) {
		}

		/// <summary>Result mode: 1 when the statement runs a stored procedure.</summary>
		internal void y(int value) {
			SetResultMode(value);
		}

		/// <summary>The handler told when a result carrying output parameters is passed.</summary>
		internal void b(EventHandler handler) {
			SetOutputHandler(handler);
		}

		/// <summary>Whether dates read are handed out as universal time.</summary>
		internal void J(bool value) {
			SetUtcDates(value);
		}

		/// <summary>Reads the metadata of the first result.</summary>
		internal void E() {
			ReadMetadata();
		}

		public override Type GetFieldType(int ordinal) {
			return TypeConversions.p(Columns[ordinal].GetDataType());
		}

		internal BigDecimalValue GetBigDecimalValue(int ordinal) {
			return new BigDecimalValue(Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture));
		}
	}
}
