using System;
using System.Globalization;

namespace SharePointConnector
{
    /// <summary>
    /// A point in time (kept in UTC when it is known to be UTC) with the part's parse, format and
    /// epoch helpers: YL milliseconds, TicksSince1970 and Yw seconds since 1970-01-01 UTC, h .NET
    /// ticks.
    /// </summary>
    internal class DateTimeValue
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private readonly DateTime value;

        public DateTimeValue()
            : this(DateTime.UtcNow)
        {
        }

        public DateTimeValue(DateTime value)
        {
            this.value = value;
        }

        /// <summary>From .NET ticks, as UTC when utc is set.</summary>
        public DateTimeValue(long ticks, bool local, bool utc)
            : this(new DateTime(ticks, utc ? DateTimeKind.Utc : DateTimeKind.Unspecified))
        {
        }

        public static DateTimeValue Now() { return new DateTimeValue(DateTime.UtcNow); }
        public static DateTimeValue F() { return Now(); }
        public static DateTimeValue e() { return Now(); }

        /// <summary>An ISO 8601 (or other invariant) date; the current time when text is empty.</summary>
        public static DateTimeValue D(string text)
        {
            return string.IsNullOrEmpty(text) ? Now() : new DateTimeValue(DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal));
        }

        public static DateTimeValue w(string text, bool local, bool utc)
        {
            return D(text);
        }

        /// <summary>Text in the given format; any date text when the format is empty.</summary>
        public static DateTimeValue s(string text, string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                return D(text);
            }
            return new DateTimeValue(DateTime.ParseExact(text, format, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal));
        }

        public static DateTimeValue Parse(string text, string format)
        {
            return s(text, format);
        }

        /// <summary>From milliseconds since 1970-01-01 UTC.</summary>
        public static DateTimeValue P(long milliseconds, bool utc)
        {
            return new DateTimeValue(Epoch.AddMilliseconds(milliseconds));
        }

        /// <summary>The same time in UTC.</summary>
        public DateTimeValue u() { return new DateTimeValue(value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : DateTime.SpecifyKind(value, DateTimeKind.Utc)); }

        public string xR(string format) { return value.ToString(format, CultureInfo.InvariantCulture); }

        /// <summary>-1, 0 or 1 as this time is before, at or after the other.</summary>
        public int c(DateTimeValue other) { return value.CompareTo(other.value); }

        public long YL() { return (long)(value - Epoch).TotalMilliseconds; }
        public long Yh() { return YL(); }
        public long TicksSince1970() { return (long)(value - Epoch).TotalSeconds; }
        public DateTime Yw() { return value; }
        public long h() { return value.Ticks; }

        public override string ToString() { return value.ToString("o", CultureInfo.InvariantCulture); }
        public string Format(string arg0)
        {
            throw new System.NotImplementedException("DateTimeValue.Format");
        }
    }
}
