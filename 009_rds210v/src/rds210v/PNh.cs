using System.ComponentModel;

namespace rds210v {
  /// <summary>
  /// Licence object handed back by ODataConnectionExtraValues. It grants nothing: its key is
  /// always empty, whatever bytes it was built from.
  /// </summary>
  internal sealed class PNh : License {
    public PNh(byte[] data) {
    }

    public override string LicenseKey {
      get { return string.Empty; }
    }

    public override void Dispose() {
    }
  }
}
