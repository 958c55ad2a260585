using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Adds one row per value set below the sheet's last used row; answers the new row ids.
    /// </summary>
    internal sealed class AppendRowOperation : FileOperationBase, ActionBase
    {
        public void Execute(IRequestContext context)
        {
            RequireWritable(context);
            WorkbookSession session = GetWorkbook(context);
            SheetInfo sheet = GetSheet(context, session);
            string[] valueNames = ValueNames(context);
            for (int i = 0; i < valueNames.Length; i++)
            {
                // The used range is read again on every pass, so each value set lands below the
                // row just written. An empty sheet starts at row 1.
                RangeDimension used = sheet.GetUsedRange();
                int row = (used == null ? 0 : used.LastRow) + 1;
                SetCells(context, sheet, row, valueNames[i]);
                // Result row i carries the id of the row written for value set i.
                context.SetValueAt(ExcelOperationBase.RowIdColumn, ConnectionUtils.IntToString(row), i);
            }
            // A single commit covers all the appended rows.
            Commit(session);
            context.WriteRow();
        }
    }
}
