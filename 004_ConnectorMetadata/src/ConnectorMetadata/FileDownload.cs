using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Downloads the request's URI into its target file over HTTP(S).
    /// </summary>
    internal sealed class FileDownload
    {
        private readonly DownloadRequest request;
        private TransferSettings settings;

        public FileDownload(DownloadRequest request)
        {
            this.request = request;
        }

        public void ApplySettings(TransferSettings settings)
        {
            this.settings = settings;
        }

        public void Download()
        {
            System.Net.HttpWebRequest web = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(request.Uri);
            if (settings != null)
            {
                // Timeout is in seconds and is scaled to the milliseconds HttpWebRequest expects;
                // 30 becomes 30000.
                web.Timeout = settings.Timeout * 1000;
                if (settings.Proxy != null) web.Proxy = settings.Proxy;
            }
            string authorization = request.Properties.GetValue("Authorization");
            // The header is sent only when the request properties carry a non-empty Authorization
            // value.
            if (!string.IsNullOrEmpty(authorization)) web.Headers["Authorization"] = authorization;
            // The response is fetched before the file is opened. If GetResponse throws, for
            // example on an error status, the target is neither created nor truncated.
            using (System.Net.WebResponse response = web.GetResponse())
            using (Stream body = response.GetResponseStream())
            using (FileStream target = new FileStream(request.Target.Path, request.Target.Append ? FileMode.Append : FileMode.Create))
            {
                body.CopyTo(target);
            }
        }
    }
}
