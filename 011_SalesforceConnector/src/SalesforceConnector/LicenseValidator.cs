using System;

namespace SalesforceConnector
{
    /// <summary>
    /// The licence engine of the provider. The engine that checks keys is not part of this code
    /// base, so it refuses every key: no runtime key, trial or OEM key passes.
    /// </summary>
    internal static class LicenseValidator
    {
        public static bool ValidateOemKey(string oemKey)
        {
            return false;
        }

        /// <summary>
        /// Throws for every key, as an invalid or missing licence does.
        /// </summary>
        public static void GetLicense(int productId, Type type, string runtimeKey, ref int daysLeft)
        {
            daysLeft = -1;
            throw new System.ComponentModel.LicenseException(type, null, "No valid license was found for " + type.Name + ".");
        }

        /// <summary>
        /// No key is installed, so none is returned.
        /// </summary>
        public static string GetLicenseKey(int productId, Type type, ref int daysLeft)
        {
            daysLeft = -1;
            return null;
        }

        /// <summary>
        /// 0 means licensed; every key gives a non-zero code.
        /// </summary>
        public static int Validate(int productId, string runtimeKey)
        {
            return -1;
        }
    }
}
