using System;
using System.ComponentModel;

namespace SharePointConnector
{
    /// <summary>
    /// The licence provider RESTConnection names. It grants no licence, so LicenseManager.Validate
    /// refuses every caller.
    /// </summary>
    internal class RESTConnectionExtraValues : LicenseProvider
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            return null;
        }
    }
}
