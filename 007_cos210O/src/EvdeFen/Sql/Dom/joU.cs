using System;

namespace EvdeFen.Sql.Dom {
	/// <summary>The clock: a() is the time now in milliseconds since 1970 (UTC).</summary>
	internal static class joU {
		public static long a() {
			return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		}
	}
}
