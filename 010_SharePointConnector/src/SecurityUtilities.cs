using System;

namespace SharePointConnector
{
    /// <summary>
    /// The licence checks RESTConnection runs. No licence engine is present: every key is refused
    /// (no OEM key, runtime key or trial passes), so the checks stay in force.
    /// </summary>
    internal static class SecurityUtilities
    {
        public static bool ValidateOEMKey(string key)
        {
            return false;
        }

        public static void UseRTKIfPresent(int product, Type type, string rtk, ref int daysLeft)
        {
            throw new System.ComponentModel.LicenseException(type, null, "No valid license was found for " + type.Name + ".");
        }

        public static string RetrieveAndValidateRTKFromLicense(int product, Type type, ref int daysLeft)
        {
            throw new System.ComponentModel.LicenseException(type, null, "No valid license was found for " + type.Name + ".");
        }

        /// <summary>
        /// 0 means licensed; every key gives 1.
        /// </summary>
        public static int IsLicensed(int product, string rtk)
        {
            return 1;
        }
    }
}
