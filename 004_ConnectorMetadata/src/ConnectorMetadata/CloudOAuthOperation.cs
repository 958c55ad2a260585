using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The OAuth sign-in of the cloud storage services. No storage service is signed in to here,
    /// so it fails.
    /// </summary>
    internal sealed class CloudOAuthOperation : ActionBase
    {
        public void Execute(IRequestContext context)
        {
            throw new ExcelFastException("CloudOAuthException", "OAuth sign-in to a cloud storage service is not supported.");
        }
    }
}
