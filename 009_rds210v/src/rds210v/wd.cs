using System;

namespace rds210v {
  /// <summary>
  /// Decimal value with its scale and precision: g is the scale, o the precision, K the sign.
  /// </summary>
  internal class wd {
    private readonly decimal value;

    public wd(decimal value) {
      this.value = value;
    }

    public int g() {
      return (decimal.GetBits(value)[3] >> 16) & 0xFF;
    }

    public int o() {
      string digits = decimal.Truncate(Math.Abs(value)) == 0 ? "" : decimal.Truncate(Math.Abs(value)).ToString(System.Globalization.CultureInfo.InvariantCulture);
      return Math.Max(1, digits.Length + g());
    }

    public bool K() {
      return value >= 0;
    }

    public override string ToString() {
      return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
  }
}
