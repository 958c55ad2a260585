using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>The file a download is written to.</summary>
    internal sealed class DownloadTarget
    {
        public readonly string Path;
        public readonly bool Append;

        /// <summary>
        /// With append, FileDownload adds to an existing file; otherwise it creates or replaces the
        /// file.
        /// </summary>
        public DownloadTarget(string path, bool append)
        {
            Path = path;
            Append = append;
        }
    }
}
