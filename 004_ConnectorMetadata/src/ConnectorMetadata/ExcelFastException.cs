using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// An error of the workbook operations, with its code.
    /// </summary>
    internal class ExcelFastException : Exception
    {
        public string Code { get; private set; }

        public ExcelFastException(string code, string message) : base(message) { Code = code; }

        public ExcelFastException(string code, string message, Exception inner) : base(message, inner) { Code = code; }
    }
}
