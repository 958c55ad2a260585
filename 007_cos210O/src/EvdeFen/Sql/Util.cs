using System;

namespace EvdeFen.Sql {
	/// <summary>
	/// The provider options of the part (RRz.f), read by name.
	/// </summary>
	internal static class Util {
		public static string GetConfigAsString(DbOptions option, string defaultValue) {
			return cos210O.RRz.f.GetConfigAsString(option, defaultValue);
		}
	}
}
