using System;
using System.Globalization;
using System.Text;

namespace ProviderMetadata
{
    /// <summary>
    /// Converts the text of a value to the engine type asked for (V) and values back to text (fp),
    /// in the culture set by fL (invariant by default).
    /// </summary>
    internal class ProxyClient
    {
        /// <summary>The default converter; n makes a new one from it.</summary>
        internal static readonly ProxyClient v = new ProxyClient();

        private CultureInfo culture = CultureInfo.InvariantCulture;

        /// <summary>A new converter with this one's culture.</summary>
        public ProxyClient n()
        {
            ProxyClient copy = new ProxyClient();
            copy.culture = culture;
            return copy;
        }

        /// <summary>Sets the culture of the conversions.</summary>
        public void fL(CultureInfo value)
        {
            culture = value ?? CultureInfo.InvariantCulture;
        }

        /// <summary>The culture of the conversions.</summary>
        public CultureInfo P()
        {
            return culture;
        }

        /// <summary>
        /// The text as a value of the engine type; null stays null.
        /// </summary>
        public object V(string text, int type, int scale)
        {
            if (text == null)
                return null;
            switch (type)
            {
                case 1: return Encoding.UTF8.GetBytes(text);
                case 2: return byte.Parse(text, NumberStyles.Integer, culture);
                case 3: return text == "1" || StringUtil.EX(text, "true") || (text != "0" && !StringUtil.EX(text, "false") && decimal.Parse(text, NumberStyles.Number, culture) != 0m);
                case 5: return DateTime.Parse(text, culture, DateTimeStyles.None).Date;
                case 6: return DateTime.Parse(text, culture, DateTimeStyles.None);
                case 7: return decimal.Parse(text, NumberStyles.Float, culture);
                case 8: return double.Parse(text, NumberStyles.Float, culture);
                case 10: return short.Parse(text, NumberStyles.Integer, culture);
                case 11: return int.Parse(text, NumberStyles.Integer, culture);
                case 12: return long.Parse(text, NumberStyles.Integer, culture);
                case 14: return sbyte.Parse(text, NumberStyles.Integer, culture);
                case 15: return float.Parse(text, NumberStyles.Float, culture);
                case 17: return TimeSpan.Parse(text, culture);
                case 18: return ushort.Parse(text, NumberStyles.Integer, culture);
                case 19: return uint.Parse(text, NumberStyles.Integer, culture);
                case 20: return ulong.Parse(text, NumberStyles.Integer, culture);
                default: return text;
            }
        }

        /// <summary>The value as text.</summary>
        public string fp(object value)
        {
            if (value == null)
                return null;
            if (value is DateTime)
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", culture).TrimEnd('.');
            if (value is IFormattable)
                return ((IFormattable)value).ToString(null, culture);
            return value.ToString();
        }
    }
}
