using System;

namespace dcp210L {
	/// <summary>
	/// A configuration request "name" or "name=value": l is the name, n the value (null when only
	/// asked for).
	/// </summary>
	internal sealed class ConfigRequest {
		internal readonly string l;
		internal readonly string n;

		public ConfigRequest(string config) {
			int equals = config == null ? -1 : config.IndexOf('=');
			l = equals < 0 ? (config ?? "").Trim() : config.Substring(0, equals).Trim();
			n = equals < 0 ? null : config.Substring(equals + 1).Trim();
		}
	}
}
