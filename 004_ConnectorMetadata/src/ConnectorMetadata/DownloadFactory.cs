using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>Makes the transfers of download requests.</summary>
    internal sealed class DownloadFactory
    {
        /// <summary>
        /// The factory holds no state; each CreateTransfer returns a new FileDownload.
        /// </summary>
        private static readonly DownloadFactory instance = new DownloadFactory();

        public static DownloadFactory GetInstance()
        {
            return instance;
        }

        public FileDownload CreateTransfer(DownloadRequest request)
        {
            return new FileDownload(request);
        }
    }
}
