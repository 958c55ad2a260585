using System;
using System.Globalization;

namespace cos210O {
	/// <summary>
	/// OData literals: O writes a value of an EDM type into a $filter, g into a key of an entity
	/// address. Text is quoted with its quotes doubled; a Guid is guid'...' before OData 4 and bare
	/// from 4 on; dates are datetime'...' before 4 and bare from 4 on; numbers and booleans are bare.
	/// </summary>
	internal static class ODataLiterals {
		public static string O(string type, string value, double version, string enumPrefix, bool useEnumPrefix, string dateFormat, string dateTimeFormat, string dateTimeOffsetFormat, string timeZone, bool keyFormat, bool quoteNumbers) {
			if (value == null) {
				return "null";
			}
			string t = (type ?? "Edm.String").ToLowerInvariant();
			switch (t) {
				case "edm.boolean":
					return Bc.GetBoolean(value, false) ? "true" : "false";
				case "edm.byte": case "edm.int16": case "edm.int32": case "edm.int64": case "edm.single": case "edm.double": case "edm.decimal":
					return quoteNumbers ? Quote(value) : value;
				case "edm.guid":
					return version < 4 ? "guid'" + value + "'" : value;
				case "edm.datetime": case "edm.date":
					return version < 4 ? "datetime'" + Date(value, dateTimeFormat, "yyyy-MM-dd'T'HH:mm:ss") + "'" : Date(value, dateFormat, "yyyy-MM-dd");
				case "edm.datetimeoffset":
					return version < 4 ? "datetimeoffset'" + Date(value, dateTimeOffsetFormat, "yyyy-MM-dd'T'HH:mm:ssK") + "'" : Date(value, dateTimeOffsetFormat, "yyyy-MM-dd'T'HH:mm:ssK");
			}
			if (!string.IsNullOrEmpty(enumPrefix)) {
				return enumPrefix + Quote(value);
			}
			return Quote(value);
		}

		public static string g(string type, object value, double version, string enumPrefix, bool useEnumPrefix, string dateFormat, string dateTimeFormat, string dateTimeOffsetFormat, string timeZone, bool keyFormat) {
			return O(type, value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture), version, enumPrefix, useEnumPrefix, dateFormat, dateTimeFormat, dateTimeOffsetFormat, timeZone, keyFormat, false);
		}

		private static string Quote(string value) {
			return "'" + value.Replace("'", "''") + "'";
		}

		private static string Date(string value, string format, string defaultFormat) {
			DateTime date;
			if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out date)) {
				return date.ToString(string.IsNullOrEmpty(format) ? defaultFormat : format, CultureInfo.InvariantCulture);
			}
			return value;
		}
	}
}
