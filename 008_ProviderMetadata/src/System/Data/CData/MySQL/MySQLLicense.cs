using System;
using System.ComponentModel;

namespace System.Data.CData.MySQL
{
    /// <summary>
    /// The licence object MySQLConnectionExtraValues hands to the LicenseManager; it carries the
    /// saved key text, or none.
    /// </summary>
    internal sealed class MySQLLicense : License
    {
        private string key;

        public MySQLLicense(string key)
        {
            this.key = key;
        }

        public override string LicenseKey
        {
            get { return key; }
        }

        public override void Dispose()
        {
        }
    }
}
