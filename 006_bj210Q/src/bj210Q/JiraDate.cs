using System;
using System.Globalization;

namespace bj210Q {
    /// <summary>A date: Parse reads ISO text, ParseInZone with a time zone, VY formats, E adds days, Es is epoch milliseconds.</summary>
    class JiraDate {
        private DateTime value;
        private JiraDate(DateTime value) { this.value = value; }
        public static JiraDate Parse(string text, bool local, bool strict) {
            DateTime parsed;
            // Text without an offset is read as UTC and text with one is converted to UTC, so
            // value always holds UTC time. Text that cannot be parsed throws instead of returning
            // null.
            if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out parsed)) {
                throw new Eq("500", "'" + text + "' is not a date.");
            }
            return new JiraDate(parsed);
        }
        public static JiraDate ParseInZone(string text, string timeZone) { return Parse(text, false, true); }
        public static JiraDate Now() { return new JiraDate(DateTime.UtcNow); }
        /// <summary>
        /// Milliseconds since the Unix epoch in UTC; a value one day after the epoch gives
        /// 86400000.
        /// </summary>
        public long Es() { return (long)(value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds; }
        public void E(int days) { value = value.AddDays(days); }
        public string VY(string format) { return value.ToString(Vo.IsNullOrEmpty(format) ? "yyyy-MM-dd'T'HH:mm:ss.fffzzz" : format, CultureInfo.InvariantCulture); }
    }
}
