using System;

namespace rds210v {
  /// <summary>
  /// Licence store of the provider. No licence is held or issued: no key is generated, the licence
  /// text and serial number are absent, and the details report no licence.
  /// </summary>
  internal static class PNO {
    /// <summary>Runtime key for the given product and type: none is issued.</summary>
    public static string t(int product, Type type, ref int length) {
      length = 0;
      return null;
    }

    /// <summary>Licence text: none is held.</summary>
    public static string H() {
      return null;
    }

    /// <summary>Serial number: none is held, so this refuses.</summary>
    public static string K(string a, string b, string c) {
      throw new System.ComponentModel.LicenseException(typeof(System.Data.CData.OData.ODataConnection));
    }

    public static Nek t() {
      return new Nek();
    }
  }
}
