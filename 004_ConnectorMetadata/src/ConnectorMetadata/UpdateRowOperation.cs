using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Sets the cells of the rows named by RowId, one value set per row; answers the row ids.
    /// </summary>
    internal sealed class UpdateRowOperation : FileOperationBase, ActionBase
    {
        public void Execute(IRequestContext context)
        {
            // The writable check comes before the workbook and sheet are got.
            RequireWritable(context);
            WorkbookSession session = GetWorkbook(context);
            SheetInfo sheet = GetSheet(context, session);
            string[] valueNames = ValueNames(context);
            int count = context.GetValueCount(ExcelOperationBase.RowIdColumn);
            if (count == 0)
            {
                throw new ExcelFastException("UpdateRowException", "The RowId of the row to update was not specified.");
            }
            for (int i = 0; i < count; i++)
            {
                // A RowId that does not parse becomes -1 and is refused like 0; rows count from 1.
                int row = ConnectionUtils.ToInt32(context.GetValueAt(ExcelOperationBase.RowIdColumn, i), -1);
                if (row < 1)
                {
                    throw new ExcelFastException("UpdateRowException", "The RowId [" + context.GetValueAt(ExcelOperationBase.RowIdColumn, i) + "] is not valid.");
                }
                // Rows beyond the value sets reuse the last set, e.g. three RowIds and one set all
                // get that set.
                SetCells(context, sheet, row, valueNames[Math.Min(i, valueNames.Length - 1)]);
                // The parsed row number is written back as the answer for that position.
                context.SetValueAt(ExcelOperationBase.RowIdColumn, ConnectionUtils.IntToString(row), i);
            }
            // One commit after all rows, so an invalid RowId throws before anything is committed.
            Commit(session);
            context.WriteRow();
        }
    }
}
