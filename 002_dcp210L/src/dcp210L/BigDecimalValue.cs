using System;
using System.Globalization;

namespace dcp210L {
	/// <summary>
	/// A decimal number kept as its text, so that no digits are lost: its scale (digits after the
	/// point), precision (all digits) and sign.
	/// </summary>
	internal sealed class BigDecimalValue {
		private readonly string text;

		public BigDecimalValue(string text) {
			this.text = (text ?? "0").Trim();
		}

		public int GetScale() {
			int point = text.IndexOf('.');
			return point < 0 ? 0 : text.Length - point - 1;
		}

		public int GetPrecision() {
			int digits = 0;
			foreach (char c in text.TrimStart('-', '+', '0', '.')) {
				if (char.IsDigit(c)) {
					digits++;
				}
			}
			return Math.Max(digits, 1);
		}

		public bool IsPositive() {
			return !text.StartsWith("-", StringComparison.Ordinal);
		}

		public override string ToString() {
			return text;
		}
	}
}
