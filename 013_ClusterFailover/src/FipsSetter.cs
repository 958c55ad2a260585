using System;

namespace Cluster.Failover {
  /// <summary>Applies a "Name=value" setting of the FIPS mode; the setting is kept for the process.</summary>
  internal sealed class FipsSetter {
    internal static bool UseFIPSCompliantAPI;

    public void Apply(string setting) {
      int eq = setting.IndexOf('=');
      if (eq > 0 && StringHelper2.EqualsIgnoreCase(setting.Substring(0, eq).Trim(), "UseFIPSCompliantAPI"))
        UseFIPSCompliantAPI = StringHelper2.ParseBool(setting.Substring(eq + 1), false);
    }
  }
}
