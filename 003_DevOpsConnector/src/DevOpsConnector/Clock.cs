using System;

namespace DevOpsConnector {
	/// <summary>
	/// The current time in milliseconds since 1970-01-01 UTC.
	/// </summary>
	internal static class Clock {
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static long T() {
			return (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
		}

		public static long CurrentMillis() {
			return T();
		}
	}
}
