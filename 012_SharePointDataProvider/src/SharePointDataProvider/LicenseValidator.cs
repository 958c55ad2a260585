using System;

namespace SharePointDataProvider
{
    /// <summary>
    /// The licence engine of the provider. The engine that checks keys is not part of this code
    /// base, so it refuses every key: no runtime key or trial passes.
    /// </summary>
    internal static class LicenseValidator
    {
        /// <summary>
        /// 0 means licensed; every key gives a non-zero code.
        /// </summary>
        public static int Validate(string runtimeKey)
        {
            return -1;
        }
    }
}
