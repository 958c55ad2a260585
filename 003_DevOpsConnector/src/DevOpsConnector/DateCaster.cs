/*
 * Formats a date value as text for a merge: null becomes DBNull.Value, DateTime and IntervalValue
 * inputs are formatted with the options' pattern, and any other type raises DataAccessException
 * naming that type.
 */
using EvdeFen.Sql;

using System;

namespace DevOpsConnector {
	// From Varchar To Date
	internal sealed class DateCaster : IValueEvaluator {
		public object ConvertValue(object value, MergeOptions options) {
			if(value == null) {
				return DBNull.Value;
			}

			string format = "yyyy-MM-dd";
			if(!StringUtil.IsNullOrEmpty(options.DateTimeFormat)) {
				format = options.DateTimeFormat;
			}

			if(value is DateTime) {
				// The DateTime is wrapped through its Ticks so both branches share one
				// IntervalValue formatting path.
				IntervalValue dateValue = new IntervalValue(((DateTime)value).Ticks);
				return dateValue.Format(format, options.FormatSettings);

			} else if(value is IntervalValue) {
				IntervalValue dateValue = (IntervalValue)value;
				return dateValue.Format(format, options.FormatSettings);

			} else {
				throw new DataAccessException("DateValueCast", "The column type is not the same as the object type(" + value.GetType().Name + ")");
			}
		}

	}
}
