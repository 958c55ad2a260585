using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Opens the request's workbook and holds it until CloseFileOperation; answers its handle.
    /// </summary>
    internal sealed class OpenFileOperation : FileOperationBase, ActionBase
    {
        public void Execute(IRequestContext context)
        {
            ParamHelper.Require("file", context);
            context.SetValue("handle", ReaderFactory.OpenHandle(context.GetValue("file")));
            context.WriteRow();
        }
    }
}
