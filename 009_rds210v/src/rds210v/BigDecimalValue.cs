using System;

namespace rds210v {
  /// <summary>
  /// Decimal value with its scale and precision: GetScale is the scale, GetPrecision the precision, IsPositive the sign.
  /// </summary>
  internal class BigDecimalValue {
    private readonly decimal value;

    public BigDecimalValue(decimal value) {
      this.value = value;
    }

    public int GetScale() {
      return (decimal.GetBits(value)[3] >> 16) & 0xFF;
    }

    public int GetPrecision() {
      string digits = decimal.Truncate(Math.Abs(value)) == 0 ? "" : decimal.Truncate(Math.Abs(value)).ToString(System.Globalization.CultureInfo.InvariantCulture);
      return Math.Max(1, digits.Length + GetScale());
    }

    public bool IsPositive() {
      return value >= 0;
    }

    public override string ToString() {
      return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
  }
}
