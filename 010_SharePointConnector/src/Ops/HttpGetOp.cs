using System;
using System.IO;
using System.Net;
using System.Text;
using RSSBus;


namespace SharePointConnector
{
    /// <summary>
    /// Sends a custom script's httpGet call (see HttpOps).
    /// </summary>
    internal class HttpGetOp : RSBOperation
    {
        public string Info() { return ""; }

        public void Exec(RSBContext context)
        {
            HttpOps.Send(context, "GET", null, null);
        }
    }
}
