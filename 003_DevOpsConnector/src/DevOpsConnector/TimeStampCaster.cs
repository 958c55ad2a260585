/*
 * Formats a timestamp as text the same way as DateCaster, with "yyyy-MM-dd'T'HH:mm:ss.fffzzz" as
 * the default pattern; null becomes DBNull.Value, and types other than DateTime or IntervalValue
 * raise DataAccessException.
 */
using EvdeFen.Sql;

using System;

namespace DevOpsConnector {
	// From Varchar To TimeStamp
	internal sealed class TimeStampCaster : IValueEvaluator {
		public object ConvertValue(object value, MergeOptions options) {
			if(value == null) {
				return DBNull.Value;
			}

			string format = "yyyy-MM-dd'T'HH:mm:ss.fffzzz";
			if(!StringUtil.IsNullOrEmpty(options.DateTimeFormat)) {
				format = options.DateTimeFormat;
			}

			if(value is DateTime) {
				// Only the Ticks are passed, so the DateTime's Kind is not carried into the
				// IntervalValue.
				IntervalValue dateValue = new IntervalValue(((DateTime)value).Ticks);
				return dateValue.Format(format, options.FormatSettings);

			} else if(value is IntervalValue) {
				IntervalValue dateValue = (IntervalValue)value;
				return dateValue.Format(format, options.FormatSettings);

			} else {
				throw new DataAccessException("TimeStampValueCast", "The column type() is not the same as the object type(" + value.GetType().Name + ")");
			}
		}
	}
}
