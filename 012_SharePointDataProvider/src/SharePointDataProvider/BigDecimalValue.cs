using System;
using System.Globalization;

namespace SharePointDataProvider
{
    /// <summary>
    /// A decimal value read from a column, with its scale, precision and sign.
    /// </summary>
    internal class BigDecimalValue
    {
        private readonly string text;

        public BigDecimalValue(string text)
        {
            this.text = (text ?? "0").Trim();
        }

        /// <summary>The scale: digits after the decimal point.</summary>
        public int w()
        {
            int point = text.IndexOf('.');
            return point < 0 ? 0 : text.Length - point - 1;
        }

        /// <summary>The precision: the number of digits.</summary>
        public int j()
        {
            int digits = 0;
            foreach (char c in text.TrimStart('-', '+', '0', '.'))
            {
                if (char.IsDigit(c))
                {
                    digits++;
                }
            }
            return Math.Max(digits, 1);
        }

        /// <summary>Whether the value is not negative.</summary>
        public bool d()
        {
            return !text.StartsWith("-", StringComparison.Ordinal);
        }

        public override string ToString()
        {
            return text;
        }
    }
}
