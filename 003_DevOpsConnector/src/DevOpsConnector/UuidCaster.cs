/*
 * Returns the shared converter's text for a value, upper-cased, after setting the converter
 * culture from options.CultureName; null gives DBNull.Value, and failures are rethrown as
 * DataAccessException with the original message.
 */
using EvdeFen.Sql;

using System;

namespace DevOpsConnector {
	internal sealed class UuidCaster : IValueEvaluator {
		public object ConvertValue(object value, MergeOptions options) {
			if(value == null) {
				return DBNull.Value;
			}

			try {
				ConnectionSettings3.Converter.SetCulture(new System.Globalization.CultureInfo(options.CultureName));
				string s = ConnectionSettings3.Converter.ToText(value);

				return s.ToUpper();

			} catch(Exception exception) {
				throw new DataAccessException("UUID2VarcharCast", exception.Message);
			}
		}
	}
}
