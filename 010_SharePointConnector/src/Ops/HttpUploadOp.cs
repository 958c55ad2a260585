using System;
using System.IO;
using System.Net;
using System.Text;
using RSSBus;


namespace SharePointConnector
{
    /// <summary>
    /// Sends a custom script's httpUpload call: the bytes of file as the body.
    /// </summary>
    internal class HttpUploadOp : RSBOperation
    {
        public string Info() { return ""; }

        public void Exec(RSBContext context)
        {
            string file = context.MapPath(context.GetInput("file"));
            HttpOps.Send(context, "POST", File.ReadAllBytes(file), StringUtil.IfEmpty(context.GetInput("contenttype"), "application/octet-stream"));
        }
    }
}
