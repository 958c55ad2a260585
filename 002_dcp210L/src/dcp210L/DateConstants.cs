using System;

namespace dcp210L {
	/// <summary>
	/// Date constants: AccessDayZeroTicks is the tick count of the day a time-only value is put on (30 Dec 1899,
	/// day zero of Access dates).
	/// </summary>
	internal static class DateConstants {
		public static readonly long AccessDayZeroTicks = new DateTime(1899, 12, 30).Ticks;
	}
}
