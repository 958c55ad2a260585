using System;
using System.Globalization;

namespace SharePointDataProvider
{
    /// <summary>
    /// A date read from text and written in a pattern (the patterns the part names: yyyy-MM-dd'T'HH:mm:ssZ,
    /// MM/dd/yyyy...). "Z" writes the offset from UTC.
    /// </summary>
    internal class DateValue
    {
        private readonly DateTime value;

        private DateValue(DateTime value)
        {
            this.value = value;
        }

        /// <summary>The date of the text, in any of the ISO and local forms.</summary>
        public static DateValue X(string text, bool assumeLocal, bool throwOnError)
        {
            DateTime parsed;
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, assumeLocal ? DateTimeStyles.AssumeLocal : DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out parsed))
            {
                return new DateValue(parsed);
            }
            if (throwOnError)
            {
                throw new FormatException("Unrecognized date: " + text);
            }
            return null;
        }

        /// <summary>The date of the text in the pattern.</summary>
        public static DateValue u(string text, string pattern)
        {
            return new DateValue(DateTime.ParseExact(text, ToNet(pattern), CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces));
        }

        /// <summary>Now.</summary>
        public static DateValue j()
        {
            return new DateValue(DateTime.Now);
        }

        /// <summary>The same moment in UTC.</summary>
        public DateValue c()
        {
            return new DateValue(value.ToUniversalTime());
        }

        /// <summary>The date written in the pattern.</summary>
        public string nb(string pattern)
        {
            return value.ToString(ToNet(pattern), CultureInfo.InvariantCulture);
        }

        /// <summary>A pattern of the part's form as a .NET pattern: quoted text stays, Z is the
        /// offset.</summary>
        private static string ToNet(string pattern)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            bool quoted = false;
            foreach (char c in pattern)
            {
                if (c == '\'')
                {
                    quoted = !quoted;
                    result.Append(c);
                }
                else if (!quoted && c == 'Z')
                {
                    result.Append("zzz");
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }
    }
}
