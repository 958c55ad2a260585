using System;
using System.Globalization;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A time of day or duration by its parts: days (Q), hours (C), minutes (f), seconds (m) and
	/// milliseconds (z). Its text is [d.]HH:mm:ss[.fff].
	/// </summary>
	internal class TimeSpanParts {
		private readonly TimeSpan value;

		public TimeSpanParts(TimeSpan value) {
			this.value = value;
		}

		/// <summary>The time of the parts; the fraction is in milliseconds.</summary>
		public static TimeSpanParts B(int hours, int minutes, int seconds, int milliseconds) {
			return new TimeSpanParts(new TimeSpan(0, hours, minutes, seconds, milliseconds));
		}

		/// <summary>The time the text gives ([d.]hh:mm:ss[.fff]).</summary>
		public static TimeSpanParts X(string text) {
			return text == null ? null : new TimeSpanParts(TimeSpan.Parse(text, CultureInfo.InvariantCulture));
		}

		public int Q() { return value.Days; }
		public int C() { return value.Hours; }
		public int f() { return value.Minutes; }
		public int m() { return value.Seconds; }
		public int z() { return value.Milliseconds; }
		public int Milliseconds() { return value.Milliseconds; }

		public override string ToString() {
			string text = (value.Days != 0 ? value.Days + "." : "") + value.Hours.ToString("00") + ":" + value.Minutes.ToString("00") + ":" + value.Seconds.ToString("00");
			return value.Milliseconds > 0 ? text + "." + value.Milliseconds.ToString("000") : text;
		}
	}
}
