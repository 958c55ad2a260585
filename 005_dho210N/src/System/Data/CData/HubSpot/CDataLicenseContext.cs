using System.ComponentModel;

namespace System.Data.CData.HubSpot {
  /// <summary>
  /// The runtime licence context the connection validates against: it holds no saved key.
  /// </summary>
  internal sealed class CDataLicenseContext : LicenseContext {
    public override LicenseUsageMode UsageMode {
      get { return LicenseUsageMode.Runtime; }
    }

    public override string GetSavedLicenseKey(Type type, Reflection.Assembly resourceAssembly) {
      return null;
    }

    public override void SetSavedLicenseKey(Type type, string key) {
    }
  }
}
