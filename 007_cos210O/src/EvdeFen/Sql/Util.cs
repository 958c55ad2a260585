using System;

namespace EvdeFen.Sql {
	/// <summary>
	/// The provider options of the part (ProviderConfiguration.f), read by name.
	/// </summary>
	internal static class Util {
		public static string GetConfigAsString(DbOptions option, string defaultValue) {
			return cos210O.ProviderConfiguration.f.GetConfigAsString(option, defaultValue);
		}
	}
}
