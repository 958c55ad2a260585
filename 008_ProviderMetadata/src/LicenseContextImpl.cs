using System;
using System.ComponentModel;

namespace ProviderMetadata
{
    /// <summary>
    /// The runtime licence context set while the connection validates itself; it holds no saved keys.
    /// </summary>
    internal class LicenseContextImpl : LicenseContext
    {
        public override LicenseUsageMode UsageMode
        {
            get { return LicenseUsageMode.Runtime; }
        }
    }
}
