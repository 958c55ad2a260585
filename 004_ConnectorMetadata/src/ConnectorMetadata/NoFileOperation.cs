using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The column read of a connection with neither ExcelFile nor URI: there is no workbook to
    /// read, so it fails.
    /// </summary>
    internal sealed class NoFileOperation : ActionBase
    {
        public void Execute(IRequestContext context)
        {
            throw new ExcelFastException("ExecuteOperationException", "You must specify an Excel file: Set the URI property to an .xlsx file.");
        }
    }
}
