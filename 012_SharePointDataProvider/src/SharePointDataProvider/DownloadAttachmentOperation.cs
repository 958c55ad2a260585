using System;
using System.IO;
using System.Net;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsDownloadAttachment and DownloadAttachment: reads an attachment (RemoteFile: its URL, or
    /// its path under the site) and writes it to File, or, without File, outputs it as FileData
    /// (base64 unless Encoding is NONE).
    /// </summary>
    internal class DownloadAttachmentOperation : IOperation
    {
        public void Execute(RequestContext context)
        {
            string remote = context.GetInputValue("remotefile") ?? "";
            // A missing or empty RemoteFile fails before any request is made.
            if (StringHelper.IsNullOrEmpty(remote))
            {
                throw ExceptionFactory.Create("SharePoint Exception", "The input, '{0}' must be specified.", "RemoteFile");
            }
            if (!remote.Contains("://"))
            {
                string site = StringHelper.qd(context.GetInputValue("siteurl"), context.GetInputValue("url") ?? "");
                Uri siteUri = new Uri(site.EndsWith("/") ? site : site + "/");
                remote = remote.StartsWith("/") ? new Uri(siteUri, remote).ToString() : new Uri(siteUri, remote).ToString();
            }
            byte[] data;
            using (WebClient client = new WebClient())
            {
                // The Authorization header is sent only when a token is given.
                if (!StringHelper.IsNullOrEmpty(context.GetInputValue("OAuthAccessToken")))
                {
                    client.Headers["Authorization"] = "Bearer " + context.GetInputValue("OAuthAccessToken");
                }
                // The whole file is held in memory.
                data = client.DownloadData(remote);
            }
            string file = context.GetInputValue("file");
            if (!StringHelper.IsNullOrEmpty(file))
            {
                // An existing file at this path is overwritten.
                File.WriteAllBytes(file, data);
            }
            else
            {
                // NONE, in any case, decodes the bytes as UTF-8 text; any other value gives
                // base64.
                context.SetOutputValue("filedata", StringHelper.EqualsIgnoreCase(context.GetInputValue("encoding"), "NONE") ? System.Text.Encoding.UTF8.GetString(data) : Convert.ToBase64String(data));
            }
            context.SetOutputValue("result", "true");
            context.PushOutput();
        }
    }
}
