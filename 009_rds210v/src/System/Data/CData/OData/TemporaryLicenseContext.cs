using System;
using System.ComponentModel;
using System.Reflection;

namespace System.Data.CData.OData {
  /// <summary>
  /// Runtime licence context set for the LicenseManager check in the connection constructor. Saved
  /// keys are read through ProviderLicenseContext; none is stored.
  /// </summary>
  internal sealed class TemporaryLicenseContext : LicenseContext {
    private readonly rds210v.ProviderLicenseContext inner = new rds210v.ProviderLicenseContext();

    public override string GetSavedLicenseKey(Type type, Assembly resourceAssembly) {
      return inner.GetSavedLicenseKey(type, resourceAssembly);
    }

    public override void SetSavedLicenseKey(Type type, string key) {
    }
  }
}
