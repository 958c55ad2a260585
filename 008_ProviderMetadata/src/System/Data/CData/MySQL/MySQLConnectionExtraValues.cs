using System;
using System.ComponentModel;
using ProviderMetadata;

namespace System.Data.CData.MySQL
{
    /// <summary>
    /// Licence provider named in the LicenseProvider attribute of MySQLConnection.
    /// </summary>
    internal sealed class MySQLConnectionExtraValues : LicenseProvider
    {
        /// <summary>
        /// Null is returned only when there is no context. Otherwise the result is a MySQLLicense,
        /// holding the saved key at runtime when one exists and null when none does.
        /// </summary>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            int flags = 0;
            if (null == context)
                return null;
            if (context.UsageMode == LicenseUsageMode.Runtime)
            {
                string key = null;
                // A failing lookup is treated like a missing key.
                try { key = context.GetSavedLicenseKey(type, null); } catch (Exception) { }
                if (key != null)
                {
                    MySQLConnection connection = instance as MySQLConnection;
                    if (connection != null)
                        connection.RuntimeLicense = key;
                    return new MySQLLicense(key);
                }
            }
            string runtimeKey = null;
            // Reached at design time, or at runtime with no saved key. A key got here is saved for
            // later runtime lookups.
            try { runtimeKey = LicenseValidator.E(15, type, ref flags); } catch (Exception) { }
            if (runtimeKey != null)
                context.SetSavedLicenseKey(type, runtimeKey);
            return new MySQLLicense(null);
        }
    }
}
