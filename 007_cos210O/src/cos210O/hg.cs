using System;

namespace cos210O {
	/// <summary>
	/// A date and time value: v() is now; X adds hours; To says whether it is a date, a time or both; SF is the time in milliseconds since 1970 (UTC).
	/// </summary>
	internal class hg {
		private DateTime time;
		/// <summary>What the value holds: 0 date and time, 1 date, 2 time.</summary>
		private int mode;

		internal hg(DateTime time) {
			this.time = time.ToUniversalTime();
		}

		public static hg v() {
			return new hg(DateTime.UtcNow);
		}

		/// <summary>Sets what the value holds: 0 date and time, 1 date, 2 time.</summary>
		public void To(int value) {
			mode = value;
		}

		public void X(int hours) {
			time = time.AddHours(hours);
		}

		public long SF() {
			return (long)(time - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		}
	}
}
