using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Drops a sheet and saves the workbook at once.
    /// </summary>
    internal sealed class DropSheetOperation : FileOperationBase, ActionBase
    {
        public void Execute(IRequestContext context)
        {
            ParamHelper.Require("file", context);
            ParamHelper.Require("sheet", context);
            WorkbookSession session = ReaderFactory.Get(context.GetValue("file"));
            // False means there is no such sheet, and the workbook is then left unsaved.
            if (!session.RemoveSheet(context.GetValue("sheet")))
            {
                throw new ExcelFastException("DropWorksheetException", "The \"" + context.GetValue("sheet") + "\" sheet does not exist");
            }
            // The workbook is saved at once rather than through Commit as the row operations do.
            session.Save();
            context.SetValue("success", "true");
            context.WriteRow();
        }
    }
}
