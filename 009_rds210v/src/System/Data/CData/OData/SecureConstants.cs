using System;
using System.ComponentModel;

namespace System.Data.CData.OData {
  /// <summary>
  /// Licence checks of the connection. No key passes: no OEM key is valid, every runtime key is
  /// refused, none is generated, and verification never returns 0.
  /// </summary>
  internal static class SecureConstants {
    public static bool IsValidOemKey(string key) {
      return false;
    }

    public static void Validate(int product, Type type, string key, ref int daysLeft) {
      throw new LicenseException(type, null, "No valid license was found for " + type.FullName + ".");
    }

    public static string GenerateRuntimeKey(int product, Type type, ref int daysLeft) {
      throw new LicenseException(type, null, "No license is installed, so no runtime key can be generated.");
    }

    public static int VerifyRuntimeKey(int product, string key) {
      return -1;
    }
  }
}
