using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.ComponentModel;

namespace System.Data.CData.Excel
{
    /// <summary>
    /// The licence object handed to LicenseManager. It keeps the key bytes it is given but never
    /// counts as valid: no key passes.
    /// </summary>
    internal sealed class ExcelLicense : License
    {
        private readonly byte[] key;

        public ExcelLicense(byte[] key)
        {
            this.key = key;
        }

        public override string LicenseKey
        {
            get { return key == null ? "" : System.Text.Encoding.Default.GetString(key).TrimEnd('\0'); }
        }

        /// <summary>Always false: the licence engine refuses every key.</summary>
        public bool IsValid
        {
            get { return ConnectorMetadata.LicenseKeyGenerator.IsValidKey(LicenseKey); }
        }

        public override void Dispose()
        {
        }
    }
}
