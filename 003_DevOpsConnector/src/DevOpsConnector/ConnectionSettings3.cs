using System;
using System.Globalization;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Culture-aware conversion between text and typed values (types are DbType numbers):
	/// q (Parse, Convert, ConvertTo) reads text as a type; yX (Format, FormatValue,
	/// ConvertToString, ToText, ConvertValue) writes a value as text. The settings say which
	/// culture, which date, date-time and time formats, whether dates are GMT, and whether invalid
	/// dates or values become null. bfo (Default, Converter) is the shared instance with the
	/// defaults; R() copies it to set a connection's settings.
	/// </summary>
	internal class ConnectionSettings3 {
		internal enum ConvertMode {
			Default,
			Source
		}

		public static readonly ConnectionSettings3 bfo = new ConnectionSettings3();
		public static ConnectionSettings3 Default { get { return bfo; } }
		public static ConnectionSettings3 Converter { get { return bfo; } }

		private CultureInfo culture = CultureInfo.InvariantCulture;
		private string dateTimeFormat = "yyyy-MM-dd'T'HH:mm:ss.fffzzz";
		private string dateFormat = "yyyy-MM-dd";
		private string timeFormat = "HH:mm:ss.fff";
		private string[] preferredFormats = new string[0];
		private bool useGmt;
		private bool convertToGmt;
		private bool reportsGmt;
		private bool booleanAsBit;
		private bool invalidDatesAsNull;
		private bool invalidValuesAsNull;
		private int timestampScale = 3;
		private string emptyDateValue;
		private ConvertMode mode = ConvertMode.Default;

		/// <summary>A copy to set other settings on.</summary>
		public ConnectionSettings3 R() {
			return (ConnectionSettings3)MemberwiseClone();
		}

		public ConnectionSettings3 CreateConverter() {
			return R();
		}

		/// <summary>The numeric formatter of a connection.</summary>
		public static ConnectionSettings3 c(object connection) {
			return bfo.R();
		}

		/// <summary>The date formatter of a connection.</summary>
		public static ConnectionSettings3 y(object connection) {
			return bfo.R();
		}

		/// <summary>The culture of the name; "Current" is the culture of the process.</summary>
		public static CultureInfo yW(string name) {
			if (StringUtil.QL(name) || string.Equals(name, "Current", StringComparison.OrdinalIgnoreCase)) {
				return CultureInfo.CurrentCulture;
			}
			return new CultureInfo(name);
		}

		/// <summary>The culture of the name; the invariant culture when none is named.</summary>
		public static CultureInfo yO(string name) {
			return StringUtil.QL(name) ? CultureInfo.InvariantCulture : yW(name);
		}

		/// <summary>A date of the parts.</summary>
		public static IntervalValue R(int year, int month, int day) {
			return new IntervalValue(year, month, day);
		}

		/// <summary>A time of the parts.</summary>
		public static IntervalValue R(int hour, int minute, int second, int millisecond) {
			IntervalValue time = new IntervalValue(new DateTime(1, 1, 1, hour, minute, second, millisecond), true);
			time.ig(2);
			return time;
		}

		public void G(bool value) { useGmt = value; }
		public void k(bool value) { reportsGmt = value; }
		public void X(bool value) { convertToGmt = value; }
		public void yG(CultureInfo value) { culture = value ?? CultureInfo.InvariantCulture; }
		public void SetCulture(CultureInfo value) { yG(value); }
		public void O(string format) { dateTimeFormat = format; }
		public void P(string format) { dateFormat = format; }
		public void h(string format) { timeFormat = format; }
		public void L(string[] formats) { preferredFormats = formats ?? new string[0]; }
		public void yy(ConvertMode value) { mode = value; }
		public void yb(bool value) { booleanAsBit = value; }
		public void F(bool value) { invalidDatesAsNull = value; }
		public void I(bool value) { invalidValuesAsNull = value; }
		public void Z(int scale) { timestampScale = scale; }
		public void yc(string value) { emptyDateValue = value; }

		/// <summary>
		/// The text read as the type; an empty text is null for every type but text.
		/// </summary>
		public object q(string text, int type, int scale) {
			if (text == null) {
				return null;
			}
			if (text.Length == 0 && type != 16) {
				return null;
			}
			try {
				switch (type) {
					case 3: return text == "1" || (text != "0" && bool.Parse(text));
					case 2: return byte.Parse(text, NumberStyles.Any, culture);
					case 10: return short.Parse(text, NumberStyles.Any, culture);
					case 11: return int.Parse(text, NumberStyles.Any, culture);
					case 12: return long.Parse(text, NumberStyles.Any, culture);
					case 7: case 21: {
						decimal value = decimal.Parse(text, NumberStyles.Any, culture);
						return scale > 0 ? Math.Round(value, scale) : value;
					}
					case 8: return double.Parse(text, NumberStyles.Any, culture);
					case 15: return float.Parse(text, NumberStyles.Any, culture);
					case 5: return ReadDate(text, false);
					case 6: return ReadDate(text, true);
					case 17: {
						IntervalValue time = new IntervalValue(DateTime.Today.Add(TimeSpan.Parse(text, culture)), true);
						time.ig(2);
						return time;
					}
					case 9: return new Guid(text);
					default: return text;
				}
			} catch (FormatException) {
				bool asNull = type == 5 || type == 6 || type == 17 ? invalidDatesAsNull : invalidValuesAsNull;
				if (asNull) {
					return null;
				}
				throw;
			}
		}

		private IntervalValue ReadDate(string text, bool withTime) {
			if (!StringUtil.QL(emptyDateValue) && text == emptyDateValue) {
				return null;
			}
			DateTimeStyles styles = reportsGmt && mode == ConvertMode.Source ? DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal : DateTimeStyles.None;
			DateTime value;
			string[] formats = new string[preferredFormats.Length + 2];
			int count = 0;
			foreach (string format in preferredFormats) {
				if (!StringUtil.QL(format)) {
					formats[count++] = format;
				}
			}
			formats[count++] = withTime ? dateTimeFormat : dateFormat;
			formats[count++] = dateFormat;
			Array.Resize(ref formats, count);
			if (!DateTime.TryParseExact(text, formats, culture, styles, out value)) {
				value = DateTime.Parse(text, culture, styles);
			}
			if (convertToGmt && value.Kind == DateTimeKind.Local) {
				value = value.ToUniversalTime();
			}
			return new IntervalValue(value, withTime);
		}

		public object Parse(string text, int type, int scale) { return q(text, type, scale); }
		public object Convert(string text, int type, int scale) { return q(text, type, scale); }
		public object ConvertTo(object value, int type, int scale) { return value is string || value == null ? q((string)value, type, scale) : q(yX(value), type, scale); }

		/// <summary>A date value as its DateTime; other values as they are.</summary>
		public object ToPlainValue(object value) {
			IntervalValue date = value as IntervalValue;
			return date == null ? value : (object)date.GetValue();
		}

		/// <summary>
		/// The value as text: dates in the date, date-time or time format, numbers in the culture,
		/// booleans as true/false (or 1/0 with BooleanAsBit).
		/// </summary>
		public string yX(object value) {
			if (value == null) {
				return null;
			}
			IntervalValue date = value as IntervalValue;
			if (date != null) {
				DateTime instant = useGmt ? date.GetValue().ToUniversalTime() : date.GetValue();
				string format = date.AF() == 1 ? dateFormat : date.AF() == 2 ? timeFormat : dateTimeFormat;
				return instant.ToString(format, culture);
			}
			if (value is DateTime) {
				return ((DateTime)value).ToString(dateTimeFormat, culture);
			}
			if (value is bool) {
				return booleanAsBit ? ((bool)value ? "1" : "0") : ((bool)value ? "true" : "false");
			}
			IFormattable formattable = value as IFormattable;
			return formattable != null ? formattable.ToString(null, culture) : value.ToString();
		}

		public string Format(object value) { return yX(value); }
		public string FormatValue(object value) { return yX(value); }
		public string ConvertToString(object value) { return yX(value); }
		public string ToText(object value) { return yX(value); }
		/// <summary>The value as text in the given format (dates and numbers); other values as yX writes them.</summary>
		public string ToText(object value, string format) {
			object plain = ToPlainValue(value);
			IFormattable formattable = plain as IFormattable;
			return formattable != null && !string.IsNullOrEmpty(format) ? formattable.ToString(format, culture) : yX(value);
		}
		public object FromText(string text, int type, int scale) { return q(text, type, scale); }
		public string ConvertValue(object value) { return yX(value); }
	}
}
