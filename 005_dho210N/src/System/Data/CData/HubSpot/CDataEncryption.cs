using System.ComponentModel;

namespace System.Data.CData.HubSpot {
  /// <summary>
  /// Licence checks of the connection. No key passes: no OEM or runtime key is recognised, every
  /// check of a runtime key throws, no key is held to decrypt, and the key status is never 0.
  /// </summary>
  internal static class CDataEncryption {
    public static bool IsRuntimeKey(string key) {
      return false;
    }

    public static void CheckRuntimeKey(int product, Type type, string key, ref int daysLeft) {
      throw new LicenseException(type, null, "No valid license was found for " + type.FullName + ".");
    }

    public static string decrypt(int product, Type type, ref int daysLeftWarning) {
      return null;
    }

    public static int GetRuntimeKeyStatus(int product, string key) {
      return -1;
    }
  }
}
