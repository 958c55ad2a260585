using System;
using System.Globalization;

namespace cos210O {
	/// <summary>
	/// A decimal number kept as its text, so that no digits are lost: its scale (digits after the
	/// point), precision (all digits) and sign.
	/// </summary>
	internal sealed class DecimalText {
		private readonly string text;

		public DecimalText(string text) {
			this.text = (text ?? "0").Trim();
		}

		public int T() {
			int point = text.IndexOf('.');
			return point < 0 ? 0 : text.Length - point - 1;
		}

		public int p() {
			int digits = 0;
			foreach (char c in text.TrimStart('-', '+', '0', '.')) {
				if (char.IsDigit(c)) {
					digits++;
				}
			}
			return Math.Max(digits, 1);
		}

		public bool s() {
			return !text.StartsWith("-", StringComparison.Ordinal);
		}

		public override string ToString() {
			return text;
		}
	}
}
