using System;
using System.IO;
using System.Net;
using System.Text;
using RSSBus;


namespace SharePointConnector
{
    /// <summary>
    /// Sends a custom script's httpPost call: data as the body (contenttype, method).
    /// </summary>
    internal class HttpPostOp : RSBOperation
    {
        public string Info() { return ""; }

        public void Exec(RSBContext context)
        {
            HttpOps.Send(context, StringUtil.IfEmpty(context.GetInput("method"), "POST").ToUpperInvariant(), Encoding.UTF8.GetBytes(context.GetInput("data") ?? ""),
                StringUtil.IfEmpty(context.GetInput("contenttype"), "application/x-www-form-urlencoded"));
        }
    }
}
