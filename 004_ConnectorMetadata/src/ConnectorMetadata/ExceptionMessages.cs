using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A null exception gives an empty string rather than throwing.
    /// </summary>
    internal static class ExceptionMessages
    {
        /// <summary>The message of the innermost error.</summary>
        public static string GetInnermostMessage(Exception ex) { return ex == null ? "" : ex.GetBaseException().Message; }
    }
}
