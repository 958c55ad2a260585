/*
 * Returns the shared ConnectionSettings3.Converter's ToText result for a value after setting that
 * converter's culture from options.CultureName; null gives DBNull.Value, and any failure,
 * including an unknown culture name, is rethrown as DataAccessException with the original message.
 */
using EvdeFen.Sql;

using System;

namespace DevOpsConnector {
	// From Varchar to Number
	internal sealed class NumberCaster : IValueEvaluator {
		public object ConvertValue(object value, MergeOptions options) {
			if(value == null) {
				return DBNull.Value;
			}

			try {
				// The culture is set on a static converter that UuidCaster also sets, so it has to
				// be set again right before each ToText call.
				ConnectionSettings3.Converter.SetCulture(new System.Globalization.CultureInfo(options.CultureName));
				return ConnectionSettings3.Converter.ToText(value);

			} catch(Exception exception) {
				throw new DataAccessException("NumberValueCast", exception.Message);
			}
		}
	}
}
