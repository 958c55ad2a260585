using System;
using System.Globalization;

namespace SalesforceConnector
{
    /// <summary>
    /// A point in time with its offset: parsed from the service's date texts, moved by days or
    /// seconds, compared, and written in the service's format.
    /// </summary>
    internal class DateValue
    {
        private DateTimeOffset value;
        private readonly string format;

        private DateValue(DateTimeOffset value, string format)
        {
            this.value = value;
            this.format = format;
        }

        /// <summary>Now.</summary>
        public static DateValue o() { return new DateValue(DateTimeOffset.UtcNow, null); }

        /// <summary>Parses a date, date-time or date-time with offset ("2022-01-22T14:57:34 -04:00").</summary>
        public static DateValue Q(string text)
        {
            DateTimeOffset parsed;
            string trimmed = text.Trim();
            if (!DateTimeOffset.TryParse(trimmed, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out parsed))
            {
                throw new ApiException("DateFormatException", "The value '" + text + "' is not a valid date.");
            }
            return new DateValue(parsed, null);
        }

        public static DateValue j(string text, bool local, bool lenient) { return Q(text); }

        /// <summary>Parses the text in the format given; ToString writes it in that format again.</summary>
        public static DateValue L(string text, string textFormat, bool local)
        {
            DateTime parsed = DateTime.ParseExact(text, textFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
            return new DateValue(new DateTimeOffset(parsed, TimeSpan.Zero), textFormat);
        }

        /// <summary>The value in the format given; "" gives UTC "yyyy-MM-ddTHH:mm:ssZ".</summary>
        public string ae(string textFormat)
        {
            if (string.IsNullOrEmpty(textFormat))
            {
                return value.UtcDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
            }
            return value.UtcDateTime.ToString(textFormat, CultureInfo.InvariantCulture);
        }

        public void E(int days) { value = value.AddDays(days); }

        public void HH(long seconds) { value = value.AddSeconds(seconds); }

        /// <summary>Seconds since 1970 (UTC).</summary>
        public long iv() { return value.ToUnixTimeSeconds(); }

        public int HC(DateValue other) { return value.CompareTo(other.value); }

        public override string ToString() { return ae(format); }
    }
}
