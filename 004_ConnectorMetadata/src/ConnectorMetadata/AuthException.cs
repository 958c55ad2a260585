using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// An error of a workbook step, with its code.
    /// </summary>
    internal class AuthException : ExcelFastException
    {
        public AuthException(string code, string message) : base(code, message) { }

        public AuthException(string code, string message, Exception inner) : base(code, message, inner) { }
    }
}
