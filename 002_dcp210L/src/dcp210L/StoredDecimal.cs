using System;

namespace dcp210L {
	/// <summary>
	/// A decimal number as the database file stores it; l() is its value.
	/// </summary>
	internal sealed class StoredDecimal {
		private readonly decimal value;

		internal StoredDecimal(decimal value) {
			this.value = value;
		}

		public decimal l() {
			return value;
		}
	}
}
