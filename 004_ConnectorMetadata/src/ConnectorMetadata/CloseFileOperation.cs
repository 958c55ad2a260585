using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Saves a changed workbook, lets it go, and forgets the connection's handle to it.
    /// </summary>
    internal sealed class CloseFileOperation : FileOperationBase, ActionBase
    {
        public void Execute(IRequestContext context)
        {
            string file = context.GetValue("handle");
            if (string.IsNullOrEmpty(file)) file = context.GetValue("file");
            if (!string.IsNullOrEmpty(file)) ReaderFactory.Close(file);
            IDataConnection connection = context.GetObject("connection") as IDataConnection;
            if (connection != null) connection.SetConnectionProperty("_excelFileHandle", "");
            context.SetValue("success", "true");
            context.WriteRow();
        }
    }
}
