using System;
using System.Globalization;

namespace ProviderMetadata
{
    /// <summary>
    /// The engine's date-time value (IntervalValue) with its kind: a timestamp (0), a date (1) or
    /// a time (2), and its parts.
    /// </summary>
    internal class DataValueWrapper : DevOpsConnector.IntervalValue
    {
        private readonly int kind;

        /// <summary>A date.</summary>
        public DataValueWrapper(int year, int month, int day) : base(new DateTime(year, month, day), false)
        {
            kind = 1;
        }

        /// <summary>A timestamp of the ticks.</summary>
        public DataValueWrapper(long ticks) : base(new DateTime(ticks), true)
        {
            kind = 0;
        }

        private DataValueWrapper(DateTime value, int kind) : base(value, kind != 1)
        {
            this.kind = kind;
        }

        /// <summary>The timestamp of the text in the format given.</summary>
        public static DataValueWrapper c(string text, string format)
        {
            return new DataValueWrapper(DateTime.ParseExact(text, format, CultureInfo.InvariantCulture), format.Contains("H") ? 0 : 1);
        }

        /// <summary>The timestamp of the text, in any of the usual formats.</summary>
        public static DataValueWrapper W(string text)
        {
            return new DataValueWrapper(DateTime.Parse(text, CultureInfo.InvariantCulture), 0);
        }

        /// <summary>Now.</summary>
        public static DataValueWrapper D()
        {
            return new DataValueWrapper(DateTime.Now, 0);
        }

        /// <summary>The kind: 0 timestamp, 1 date, 2 time.</summary>
        public int hU()
        {
            return kind;
        }

        /// <summary>The instant.</summary>
        public DateTime hw()
        {
            return GetValue();
        }

        /// <summary>The text in the format given.</summary>
        public string ds(string format)
        {
            return GetValue().ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>Milliseconds since 1970-01-01 UTC.</summary>
        public long hl()
        {
            return (long)(GetValue().ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        /// <summary>The day of the month.</summary>
        public int hh() { return GetValue().Day; }

        /// <summary>The hour.</summary>
        public int hj() { return GetValue().Hour; }

        /// <summary>The minute.</summary>
        public int hf() { return GetValue().Minute; }

        /// <summary>The second.</summary>
        public int he() { return GetValue().Second; }

        /// <summary>The same instant in universal time, of the same kind.</summary>
        public DataValueWrapper y()
        {
            return new DataValueWrapper(GetValue().ToUniversalTime(), kind);
        }

        /// <summary>The ticks of the time of day.</summary>
        public long M()
        {
            return GetValue().TimeOfDay.Ticks;
        }

        public int hD() { return GetValue().Millisecond; }
    }
}
