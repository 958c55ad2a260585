using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A download request: the URI and settings from the request record, and the target file.
    /// </summary>
    internal sealed class DownloadRequest
    {
        public readonly ConnectionProperties Properties;
        public DownloadTarget Target;

        public DownloadRequest(IRequestContext context, ConnectionProperties properties)
        {
            Properties = properties;
        }

        public string Uri
        {
            get { return Properties.GetValue("URI"); }
        }

        public void SetTarget(DownloadTarget target)
        {
            Target = target;
        }

        /// <summary>The timeout in seconds (Timeout setting, 60 by default).</summary>
        public int GetTimeout()
        {
            return ConnectionUtils.ToInt32(Properties.GetValue("Timeout"), 60);
        }

        /// <summary>The proxy from ProxyServer and ProxyPort, or none.</summary>
        public System.Net.IWebProxy GetProxy()
        {
            string server = Properties.GetValue("ProxyServer");
            if (string.IsNullOrEmpty(server)) return null;
            return new System.Net.WebProxy(server, ConnectionUtils.ToInt32(Properties.GetValue("ProxyPort"), 80));
        }
    }
}
