using System.Globalization;

namespace SharePointConnector
{
    /// <summary>
    /// A decimal value as CDataBigDecimal reads it: its scale, precision and sign.
    /// </summary>
    internal class BigDecimalValue
    {
        private readonly decimal value;

        public BigDecimalValue(decimal value)
        {
            this.value = value;
        }

        public int Scale()
        {
            // The scale sits in bits 16 to 23 of the flags word: 1.50m gives 2.
            return (decimal.GetBits(value)[3] >> 16) & 0xFF;
        }

        public int Precision()
        {
            // Integer digits without leading zeros, plus the scale. 123.45 gives 3 + 2 = 5. 0.05
            // gives 0 + 2 = 2, since "0" trims to "". 1.50m gives 3, because trailing zeros count.
            return decimal.Truncate(System.Math.Abs(value)).ToString(CultureInfo.InvariantCulture).TrimStart('0').Length + Scale();
        }

        public bool IsPositive()
        {
            // Zero counts as positive.
            return value >= 0;
        }

        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
