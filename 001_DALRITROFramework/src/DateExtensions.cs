using System;
using System.Collections.Generic;

namespace DALRITRO.Framework
{
    public static class DateExtensions
    {
        /// <summary>
        /// Unspecified kind, so Kind is never checked against the input date.
        /// </summary>
        private static readonly DateTime JavaScriptBaseDate = new DateTime(1970, 1, 1);

        public static bool IsBetween(this DateTime date, DateTime from, DateTime to)
        {
            return date >= from && date <= to;
        }

        /// <summary>
        /// Fractional milliseconds are truncated toward zero, e.g. 1.9 ms past the base gives 1.
        /// </summary>
        public static long ToJavaScriptMillisecondsFormat(this DateTime date)
        {
            var toJavaScriptMillisecondsFormat = (date - JavaScriptBaseDate).TotalMilliseconds;
            return (long)toJavaScriptMillisecondsFormat;
        }

        /// <summary>
        /// Gets all days up to the given date
        /// </summary>
        /// <param name="from">Datetime as range start</param>
        /// <param name="to">Datetime as range end</param>
        /// <returns>All days in range includes start day but does not include the end day</returns>
        public static IEnumerable<DateTime> GetAllDaysUpTo(this DateTime from, DateTime to)
        {
            from = from.Date;
            to = to.Date;

            // Start day included, end day excluded; yields nothing when to is on or before from.
            while (from < to)
            {
                yield return from;
                from = from.AddDays(1);
            }
        }

        public static int GetWeekOfYear(this DateTime date)
        {
            // Simple day count, not ISO weeks: days 1 to 6 give week 1 and day 7 gives week 2.
            return 1 + (date.DayOfYear / 7);
        }

        public static DateTime ToUtc(this DateTime time, int timeZoneOffsetInMinutes)
        {
            // Offset is added, so a local time with offset -60 moves back an hour; ToLocalTime
            // subtracts it and undoes this.
            return time.AddMinutes(timeZoneOffsetInMinutes);
        }

        public static DateTime ToLocalTime(this DateTime time, int timeZoneOffsetInMinutes)
        {
            return time.AddMinutes(-timeZoneOffsetInMinutes);
        }
    }
}
