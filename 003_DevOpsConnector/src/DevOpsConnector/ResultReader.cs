using System;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace DevOpsConnector {
	/// <summary>
	/// Reads the rows of a schema table (GetSchema) or of a provider's data reader, one at a time.
	/// q()/Read()/Next() move to the next row; R, n, F and q read a column of the current row by
	/// name, with a fallback for a missing column or a null; GetString/GetInt/M/a read by
	/// position, counted from 1.
	/// </summary>
	internal class ResultReader {
		private readonly DbDataReader reader;

		public ResultReader(DataTable table) {
			this.reader = table.CreateDataReader();
		}

		public ResultReader(DbDataReader reader) {
			this.reader = reader;
		}

		public bool q() { return reader.Read(); }
		/// <summary>Closes the reader.</summary>
		public void n() { reader.Close(); }
		public bool Read() { return reader.Read(); }
		public bool Next() { return reader.Read(); }

		public string R(string name, string fallback) {
			object value = Value(name);
			return value == null ? fallback : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public int n(string name, int fallback) {
			object value = Value(name);
			if (value == null) return fallback;
			// A number past the int range (MariaDB gives LONGTEXT a length of 4294967295) is held at its end.
			decimal number = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
			return number > int.MaxValue ? int.MaxValue : number < int.MinValue ? int.MinValue : (int)number;
		}

		public bool q(string name, bool fallback) {
			object value = Value(name);
			if (value == null) return fallback;
			if (value is bool) return (bool)value;
			return StringUtil.yc(Convert.ToString(value, CultureInfo.InvariantCulture), fallback);
		}

		public string R(string name) {
			return R(name, null);
		}

		public int n(string name) {
			return n(name, 0);
		}

		public bool q(string name) {
			return q(name, false);
		}

		public short F(string name) {
			object value = Value(name);
			return value == null ? (short)0 : Convert.ToInt16(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The column at the position (from 1) as text, or the fallback for a null.
		/// </summary>
		public string M(int position, string fallback) {
			string value = GetString(position);
			return value ?? fallback;
		}

		public string M(int position) {
			return GetString(position);
		}

		public int a(int position, int fallback) {
			object value = reader.GetValue(position - 1);
			return value is DBNull ? fallback : Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		public int a(int position) {
			return a(position, 0);
		}

		public string GetString(int position) {
			object value = reader.GetValue(position - 1);
			return value is DBNull ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public int GetInt(int position) {
			object value = reader.GetValue(position - 1);
			return value is DBNull ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		public void Close() {
			reader.Close();
		}

		private object Value(string name) {
			int ordinal;
			try {
				ordinal = reader.GetOrdinal(name);
			} catch (IndexOutOfRangeException) {
				return null;
			} catch (ArgumentException) {
				// A DataTable's reader (GetSchema) says so for a column it does not have.
				return null;
			}
			object value = reader.GetValue(ordinal);
			return value is DBNull ? null : value;
		}
	}
}
