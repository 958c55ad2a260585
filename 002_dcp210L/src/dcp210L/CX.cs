using System;
using System.Globalization;

namespace dcp210L {
	/// <summary>
	/// How values compare and convert on a connection: case sensitivity, culture, whether invalid
	/// dates read as null and whether dates are given as universal time (p). f is the default that
	/// t() copies.
	/// </summary>
	internal sealed class CX {
		public static readonly CX f = new CX();

		private bool caseSensitive;
		private CultureInfo culture = CultureInfo.InvariantCulture;
		private bool invalidDatesAsNull;

		/// <summary>Whether dates are converted to universal time.</summary>
		internal bool p;

		/// <summary>A copy of these settings.</summary>
		public CX t() {
			return (CX)MemberwiseClone();
		}

		public void A(bool caseSensitive) {
			this.caseSensitive = caseSensitive;
		}

		public void vA(CultureInfo culture) {
			this.culture = culture ?? CultureInfo.InvariantCulture;
		}

		public void o(bool invalidDatesAsNull) {
			this.invalidDatesAsNull = invalidDatesAsNull;
		}

		public void t(bool toUniversalTime) {
			p = toUniversalTime;
		}

		/// <summary>The text of a value, in the invariant culture.</summary>
		public string vQ(object value) {
			if (value == null) {
				return null;
			}
			if (value is DateTime) {
				return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture).TrimEnd('.');
			}
			if (value is byte[]) {
				return Convert.ToBase64String((byte[])value);
			}
			IFormattable formattable = value as IFormattable;
			return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
		}

		/// <summary>The value of a text in a data type (System.Data.DbType number), rounded to the scale for decimals.</summary>
		public object Q(string text, int dataType, int scale) {
			if (text == null) {
				return null;
			}
			CultureInfo c = CultureInfo.InvariantCulture;
			switch (dataType) {
				case 1: return Convert.FromBase64String(text);
				case 2: return byte.Parse(text, c);
				case 3: return tZ.sh(text, false);
				case 4:
				case 7: return Math.Round(decimal.Parse(text, NumberStyles.Float, c), Math.Max(0, Math.Min(28, scale)));
				case 5:
				case 6:
					DateTime date;
					if (!DateTime.TryParse(text, c, DateTimeStyles.None, out date)) {
						if (invalidDatesAsNull) {
							return null;
						}
						throw new FormatException("Invalid date: " + text);
					}
					return p ? date.ToUniversalTime() : date;
				case 8: return double.Parse(text, NumberStyles.Float, c);
				case 9: return new Guid(text);
				case 10: return short.Parse(text, c);
				case 11: return int.Parse(text, c);
				case 12: return long.Parse(text, c);
				case 15: return float.Parse(text, NumberStyles.Float, c);
			}
			return text;
		}

		/// <summary>Compares two strings as the connection does.</summary>
		internal int Compare(string a, string b) {
			return string.Compare(a, b, culture, caseSensitive ? CompareOptions.None : CompareOptions.IgnoreCase);
		}
	}
}
