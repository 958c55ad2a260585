using System.ComponentModel;
using System.Text;

namespace System.Data.CData.HubSpot {
  /// <summary>The licence object handed to LicenseManager: the key bytes it was made from.</summary>
  internal sealed class CDataLicense : License {
    private readonly byte[] key;

    public CDataLicense(byte[] key) {
      this.key = key;
    }

    public override string LicenseKey {
      get { return key == null ? null : Encoding.Default.GetString(key).TrimEnd('\0'); }
    }

    public override void Dispose() {
    }
  }
}
