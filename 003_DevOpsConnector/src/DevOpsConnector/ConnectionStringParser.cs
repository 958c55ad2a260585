using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>Applies a "Name=value" setting of the FIPS mode (EnableFIPSMode); the setting is kept for the process.</summary>
	internal class ConnectionStringParser {
		internal static bool UseFIPSCompliantAPI;

		internal void k(string a0) {
			int eq = a0.IndexOf('=');
			if (eq > 0 && StringUtil.yr(a0.Substring(0, eq).Trim(), "UseFIPSCompliantAPI")) UseFIPSCompliantAPI = StringUtil.yc(a0.Substring(eq + 1), false);
		}
	}
}
