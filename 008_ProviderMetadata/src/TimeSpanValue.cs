using System;
using System.Globalization;

namespace ProviderMetadata
{
    /// <summary>
    /// A time value read from a provider as text (days, hours, minutes, seconds and
    /// milliseconds), which ConvertValue turns into a TimeSpan.
    /// </summary>
    internal class TimeSpanValue
    {
        private readonly TimeSpan value;

        private TimeSpanValue(TimeSpan value)
        {
            this.value = value;
        }

        /// <summary>The time of text such as "12:30:05" or "1.12:30:05.250".</summary>
        public static TimeSpanValue x(string text)
        {
            return new TimeSpanValue(TimeSpan.Parse(text, CultureInfo.InvariantCulture));
        }

        public int o() { return value.Days; }

        public int p() { return value.Hours; }

        public int u() { return value.Minutes; }

        public int f() { return value.Seconds; }

        public int Z() { return value.Milliseconds; }
    }
}
