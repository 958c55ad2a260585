using System;

namespace Cluster.Failover {
  /// <summary>
  /// The licence engine. No licence, trial or OEM key is accepted here: there is no licence to
  /// report, no serial number, and the provider's metadata says it is not licensed. Nothing
  /// derives, decodes or stores a key.
  /// </summary>
  internal static class LicenseProvider {
    /// <summary>The licence text: none is installed.</summary>
    public static string x() {
      return null;
    }

    /// <summary>The serial number of the installed licence: there is none, so the lookup fails.</summary>
    public static string h(bool[] trial, bool[] expired, int[] daysLeft) {
      throw new InvalidOperationException("No licence is installed.");
    }

    /// <summary>What the licence says about the provider: not licensed, no trial.</summary>
    public static ProviderMetadata h() {
      return new ProviderMetadata();
    }
  }
}
