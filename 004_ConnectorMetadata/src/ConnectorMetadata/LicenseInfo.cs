using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// What the licence engine reports about the installed licence.
    /// </summary>
    internal sealed class LicenseInfo
    {
        public bool IsLicensed;

        public string LicenseKey;

        public int DaysLeft = -1;
    }
}
