using System;
using System.Collections.Generic;
using System.Data.Common;

namespace ProviderMetadata
{
    /// <summary>
    /// Walks the name=value pairs of a connection string in order (quoting as in any ADO.NET
    /// connection string); b returns the next pair, or null at the end.
    /// </summary>
    internal class LicenseLocator
    {
        private readonly List<LicenseRecord> records = new List<LicenseRecord>();
        private int position;

        public LicenseLocator(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString ?? "";
            foreach (string key in builder.Keys)
                records.Add(new LicenseRecord(key, Convert.ToString(builder[key])));
        }

        /// <summary>The next pair, as MySQLConnectionStringBuilder reads it.</summary>
        internal LicenseRecord Next()
        {
            return b();
        }

        internal LicenseRecord b()
        {
            if (position >= records.Count)
                return null;
            return records[position++];
        }
    }
}
