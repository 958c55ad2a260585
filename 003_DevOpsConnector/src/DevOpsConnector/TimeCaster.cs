/*
 * Formats a time value as text, using "HH:mm:ss.fff" unless options.DateTimeFormat is set: null
 * becomes DBNull.Value, TimeSpan and IntervalValue are formatted, TimeSpanParts uses its own
 * ToString, and any other type raises DataAccessException.
 */
using EvdeFen.Sql;

using System;

namespace DevOpsConnector {
	// From Varchar to TIME
	internal sealed class TimeCaster : IValueEvaluator {
		public object ConvertValue(object value, MergeOptions options) {
			if(value == null) {
				return DBNull.Value;
			}

			string format = "HH:mm:ss.fff";
			if(!StringUtil.IsNullOrEmpty(options.DateTimeFormat)) {
				format = options.DateTimeFormat;
			}

			if(value is TimeSpan) {
				IntervalValue timeValue = new IntervalValue(((TimeSpan)value).Ticks);
				return timeValue.Format(format, options.FormatSettings);

			} else if(value is IntervalValue) {
				IntervalValue timeValue = (IntervalValue)value;
				return timeValue.Format(format, options.FormatSettings);

			} else if(value is TimeSpanParts) {
				// The format option and FormatSettings are not applied to this type.
				return value.ToString();

			} else {
				throw new DataAccessException("TimeValueCast", "The column type is not the same as the object type(" + value.GetType().Name + ")");
			}
		}

	}
}
