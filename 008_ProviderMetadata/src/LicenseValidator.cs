using System;
using System.ComponentModel;

namespace ProviderMetadata
{
    /// <summary>
    /// The licence engine of the provider. No licence file, runtime key, trial or OEM key is
    /// accepted: every check refuses, and no key is ever made or read.
    /// </summary>
    internal static class LicenseValidator
    {
        /// <summary>
        /// Checks the runtime key for the product; always throws, since no key is valid.
        /// </summary>
        internal static void a(int productId, Type licensedType, string licenseKey, ref int daysLeft)
        {
            daysLeft = -1;
            throw new LicenseException(licensedType, null, "No valid license was found for this product.");
        }

        /// <summary>
        /// Tells whether the OEM key is accepted; none is.
        /// </summary>
        internal static bool Y(string oemKey)
        {
            return false;
        }

        /// <summary>
        /// The runtime key of the installed licence; there is none.
        /// </summary>
        internal static string E(int productId, Type licensedType, ref int flags)
        {
            return null;
        }

        /// <summary>
        /// Status of the runtime key: 0 means valid, which is never returned.
        /// </summary>
        internal static int O(int productId, string licenseKey)
        {
            return -1;
        }

        /// <summary>
        /// The licence status text.
        /// </summary>
        internal static string b()
        {
            return "No license installed.";
        }

        /// <summary>
        /// The serial number of the installed licence; there is none.
        /// </summary>
        internal static string m(bool[] beta, bool[] trial, int[] status)
        {
            return null;
        }

        internal static LicenseInfo S()
        {
            return new LicenseInfo();
        }
    }
}
