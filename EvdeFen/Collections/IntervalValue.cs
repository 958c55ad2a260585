using System;
using System.Globalization;

namespace DevOpsConnector
{
    /// <summary>
    /// A date-time value as the value converters hand it on: the instant plus its kind, a
    /// timestamp (0), a date (1) or a time (2).
    /// </summary>
    public class IntervalValue : IComparable
    {
        private DateTime value;
        private int kind;

        public IntervalValue(DateTime value, bool hasTime)
        {
            this.value = value;
            this.kind = hasTime ? 0 : 1;
        }

        public IntervalValue(DateTime value) : this(value, true)
        {
        }

        /// <summary>A timestamp of the ticks.</summary>
        public IntervalValue(long ticks) : this(new DateTime(ticks), true)
        {
        }

        /// <summary>A date.</summary>
        public IntervalValue(int year, int month, int day) : this(new DateTime(year, month, day), false)
        {
        }

        /// <summary>A timestamp of the parts; the fraction is in nanoseconds.</summary>
        public IntervalValue(int year, int month, int day, int hour, int minute, int second, long fraction)
            : this(new DateTime(year, month, day, hour, minute, second).AddTicks(fraction / 100), true)
        {
        }

        public DateTime GetValue()
        {
            return value;
        }

        public bool HasTime()
        {
            return kind != 1;
        }

        /// <summary>Now.</summary>
        public static IntervalValue O()
        {
            return new IntervalValue(DateTime.Now, true);
        }

        /// <summary>
        /// The value of the text: a date when it has no time part. With utc the text is read as
        /// UTC; with lenient any usual format is read, else ISO 8601 only.
        /// </summary>
        public static IntervalValue O(string text, bool utc, bool lenient)
        {
            DateTimeStyles styles = utc ? DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal : DateTimeStyles.None;
            DateTime parsed = lenient
                ? DateTime.Parse(text, CultureInfo.InvariantCulture, styles)
                : DateTime.ParseExact(text, new[] { "yyyy-MM-dd", "yyyy-MM-dd'T'HH:mm:ss", "yyyy-MM-dd'T'HH:mm:ss.FFFFFFFK", "yyyy-MM-dd HH:mm:ss" }, CultureInfo.InvariantCulture, styles);
            bool hasTime = text.IndexOf(':') >= 0;
            return new IntervalValue(parsed, hasTime);
        }

        /// <summary>A copy of the value.</summary>
        public IntervalValue B()
        {
            IntervalValue copy = new IntervalValue(value, true);
            copy.kind = kind;
            return copy;
        }

        /// <summary>The kind: 0 timestamp, 1 date, 2 time.</summary>
        public int AF() { return kind; }
        public void ig(int newKind) { kind = newKind; }

        /// <summary>Moves the value by whole days.</summary>
        public void Z(int days) { value = value.AddDays(days); }
        /// <summary>The day offset a value built from parts carries: none.</summary>
        public int Av() { return 0; }

        public int J() { return value.Year; }
        public int I() { return value.Month; }
        public int h() { return value.Day; }
        public int Aq() { return value.Hour; }
        public int AD() { return value.Minute; }
        public int AO() { return value.Second; }
        public int Am() { return value.Millisecond; }
        public int Milliseconds() { return value.Millisecond; }
        public long F() { return value.Ticks; }
        /// <summary>The time of day.</summary>
        public TimeSpan An() { return value.TimeOfDay; }
        /// <summary>Milliseconds since 1970-01-01 UTC.</summary>
        public long Ag() { return (long)(value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds; }

        /// <summary>The text in the format given (.NET custom format, quotes for literals).</summary>
        public string VA(string format)
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        public string Format(string format, object settings)
        {
            IFormatProvider provider = settings as IFormatProvider ?? CultureInfo.InvariantCulture;
            return value.ToString(format, provider);
        }

        public int im(IntervalValue other) { return CompareTo(other); }

        public int CompareTo(object other)
        {
            IntervalValue that = other as IntervalValue;
            return that == null ? 1 : value.CompareTo(that.value);
        }

        public override string ToString()
        {
            return kind == 1 ? value.ToString("yyyy-MM-dd") : kind == 2 ? value.ToString("HH:mm:ss") : value.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
