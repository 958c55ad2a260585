using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The licence engine. It holds no licence, no trial and no OEM key and decodes nothing:
    /// every key is refused, no runtime key is generated and no serial is reported.
    /// </summary>
    internal static class LicenseKeyGenerator
    {
        /// <summary>Generates a runtime key from an installed licence: there is none, so null.</summary>
        public static string K(int product, Type type, ref int daysLeft)
        {
            daysLeft = -1;
            return null;
        }

        /// <summary>The installed licence text: none.</summary>
        public static string t()
        {
            return null;
        }

        /// <summary>The licence serial number: none.</summary>
        public static string D(string product, string key, string machine)
        {
            return null;
        }

        /// <summary>The installed licence: none, so a record that holds no licence.</summary>
        public static LicenseInfo V()
        {
            return new LicenseInfo();
        }

        /// <summary>Checks a runtime or OEM key: every key is refused.</summary>
        public static bool IsValidKey(string key)
        {
            return false;
        }
    }
}
