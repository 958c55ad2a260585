using System;
using System.Globalization;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Reads a value as a given .NET type, with invariant-culture text; null (or a value that does
	/// not convert) gives the default. GetValueAsObject reads it as a column type (a DbType number).
	/// </summary>
	internal class ValueConverter2 : IValueConverter {
		private static T Read<T>(object value, T fallback, Func<object, T> convert) {
			if (value == null || value is DBNull) {
				return fallback;
			}
			try {
				return convert(value);
			} catch (FormatException) {
				return fallback;
			} catch (InvalidCastException) {
				return fallback;
			} catch (OverflowException) {
				return fallback;
			}
		}

		public bool GetValueAsBoolean(object value, bool fallback) {
			return Read(value, fallback, v => v is string ? ((string)v == "1" || ((string)v != "0" && bool.Parse((string)v))) : Convert.ToBoolean(v, CultureInfo.InvariantCulture));
		}

		public short GetValueAsShort(object value, short fallback) { return Read(value, fallback, v => Convert.ToInt16(v, CultureInfo.InvariantCulture)); }
		public byte GetValueAsByte(object value, byte fallback) { return Read(value, fallback, v => Convert.ToByte(v, CultureInfo.InvariantCulture)); }
		public int GetValueAsInt(object value, int fallback) { return Read(value, fallback, v => Convert.ToInt32(v, CultureInfo.InvariantCulture)); }
		public long GetValueAsLong(object value, long fallback) { return Read(value, fallback, v => Convert.ToInt64(v, CultureInfo.InvariantCulture)); }
		public decimal GetValueAsDecimal(object value, decimal fallback) { return Read(value, fallback, v => Convert.ToDecimal(v, CultureInfo.InvariantCulture)); }
		public double GetValueAsDouble(object value, double fallback) { return Read(value, fallback, v => Convert.ToDouble(v, CultureInfo.InvariantCulture)); }
		public float GetValueAsFloat(object value, float fallback) { return Read(value, fallback, v => Convert.ToSingle(v, CultureInfo.InvariantCulture)); }

		public string GetValueAsString(object value, string fallback) {
			if (value == null || value is DBNull) {
				return fallback;
			}
			if (value is IntervalValue || value is bool) {
				return ConnectionSettings3.bfo.yX(value);
			}
			IFormattable formattable = value as IFormattable;
			return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
		}

		/// <summary>The value as bytes: bytes as they are, text as UTF-8.</summary>
		public byte[] y(object value, byte[] fallback) {
			if (value == null || value is DBNull) {
				return fallback;
			}
			return value as byte[] ?? StringUtil.Lc(GetValueAsString(value, null));
		}

		/// <summary>The value as a date-time value.</summary>
		public IntervalValue GetValueAsRSBDateTime(object value, IntervalValue fallback) {
			if (value == null || value is DBNull) {
				return fallback;
			}
			if (value is IntervalValue) {
				return (IntervalValue)value;
			}
			if (value is DateTime) {
				return new IntervalValue((DateTime)value, true);
			}
			return Read(value, fallback, v => (IntervalValue)ConnectionSettings3.bfo.q(v.ToString(), 6, 0));
		}

		/// <summary>The value as the column type; text that does not read as it gives the default.</summary>
		public object GetValueAsObject(object value, int dataType, int scale, object fallback) {
			if (value == null || value is DBNull) {
				return fallback;
			}
			if (dataType == 16) {
				return GetValueAsString(value, null);
			}
			return Read(value, fallback, v => ConnectionSettings3.bfo.q(GetValueAsString(v, null), dataType, scale));
		}
	}
}
