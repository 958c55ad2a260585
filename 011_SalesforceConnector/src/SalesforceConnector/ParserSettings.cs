using System.Globalization;

namespace SalesforceConnector
{
    /// <summary>
    /// How the provider reads and writes values: the invariant culture.
    /// </summary>
    internal class ParserSettings
    {
        /// <summary>The culture values are written in.</summary>
        public CultureInfo j() { return CultureInfo.InvariantCulture; }

        /// <summary>The text as a value of the type (DbType number); the default when it is not one.</summary>
        public object p(string text, int dataType, int defaultValue)
        {
            double number;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return number;
            return (double)defaultValue;
        }
    }
}
