using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>The transfer settings of a download: its timeout in seconds and its proxy.</summary>
    internal sealed class TransferSettings
    {
        public readonly int Timeout;
        public readonly System.Net.IWebProxy Proxy;

        public TransferSettings(int timeout, System.Net.IWebProxy proxy)
        {
            Timeout = timeout;
            Proxy = proxy;
        }
    }
}
