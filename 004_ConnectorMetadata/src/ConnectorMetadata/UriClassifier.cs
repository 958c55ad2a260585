using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Classifies the URI setting.
    /// </summary>
    internal static class UriClassifier
    {
        /// <summary>file:// and plain paths are File, http:// and https:// are Http, other schemes Unknown.</summary>
        public static CloudRegion Classify(string uri, ConnectionAdapter connection)
        {
            if (string.IsNullOrEmpty(uri)) return CloudRegion.Unknown;
            int index = uri.IndexOf("://", StringComparison.Ordinal);
            if (index < 0) return CloudRegion.File;
            string scheme = uri.Substring(0, index).ToLowerInvariant();
            if (scheme == "file") return CloudRegion.File;
            if (scheme == "http" || scheme == "https") return CloudRegion.Http;
            return CloudRegion.Unknown;
        }
    }
}
