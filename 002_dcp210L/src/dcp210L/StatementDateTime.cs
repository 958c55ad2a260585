using System;

namespace dcp210L {
	/// <summary>
	/// A date and time value as statements carry it, with its kind: 0 date and time, 1 date only,
	/// 2 time only.
	/// </summary>
	internal class StatementDateTime {
		private readonly DateTime value;
		private int kind;

		public StatementDateTime(DateTime value) {
			this.value = value;
		}

		public StatementDateTime(long ticks) : this(new DateTime(ticks)) {
		}

		public void KG(int kind) {
			this.kind = kind;
		}

		/// <summary>The value as a DateTime (the date part alone for kind 1).</summary>
		public object wv() {
			return kind == 1 ? value.Date : value;
		}

		public override string ToString() {
			return kind == 1 ? value.ToString("yyyy-MM-dd") : kind == 2 ? value.ToString("HH:mm:ss") : value.ToString("yyyy-MM-dd HH:mm:ss");
		}
	}
}
