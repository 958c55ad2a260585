using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Deletes the rows named by RowId, moving the rows below up; answers the row ids deleted.
    /// </summary>
    internal sealed class DeleteRowOperation : FileOperationBase, ActionBase
    {
        public void Execute(IRequestContext context)
        {
            RequireWritable(context);
            WorkbookSession session = GetWorkbook(context);
            SheetInfo sheet = GetSheet(context, session);
            List<int> rows = new List<int>();
            for (int i = 0; i < context.GetValueCount(ExcelOperationBase.RowIdColumn); i++)
            {
                // Text that does not parse becomes -1, so it is rejected along with ids below 1.
                int row = ConnectionUtils.ToInt32(context.GetValueAt(ExcelOperationBase.RowIdColumn, i), -1);
                if (row < 1)
                {
                    throw new ExcelFastException("DeleteRowException", "The RowId [" + context.GetValueAt(ExcelOperationBase.RowIdColumn, i) + "] is not valid.");
                }
                // Duplicates are dropped, so a row named twice is deleted once.
                if (!rows.Contains(row)) rows.Add(row);
            }
            if (rows.Count == 0)
            {
                throw new ExcelFastException("DeleteRowException", "The RowId of the row to delete was not specified.");
            }
            rows.Sort();
            // Deleting from the highest row down keeps the lower numbers valid as rows move up.
            // Going up from 2 and then 5 would remove the old row 6.
            for (int i = rows.Count - 1; i >= 0; i--) sheet.DeleteRow(rows[i]);
            // The ids are answered sorted and deduplicated, not in request order.
            for (int i = 0; i < rows.Count; i++) context.SetValueAt(ExcelOperationBase.RowIdColumn, ConnectionUtils.IntToString(rows[i]), i);
            Commit(session);
            context.WriteRow();
        }
    }
}
