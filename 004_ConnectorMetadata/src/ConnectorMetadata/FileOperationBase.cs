using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Shared steps of the file operations: the request's workbook and sheet, the cells a row
    /// sets, and saving a workbook no handle holds open.
    /// </summary>
    internal abstract class FileOperationBase
    {
        protected static WorkbookSession GetWorkbook(IRequestContext context)
        {
            string file = context.GetValue("handle");
            if (string.IsNullOrEmpty(file)) file = context.GetValue("file");
            if (string.IsNullOrEmpty(file))
            {
                throw new ExcelFastException("ExcelException", "You must specify an Excel file.");
            }
            WorkbookSession session = ReaderFactory.Get(file);
            session.Load();
            return session;
        }

        /// <summary>The sheet named by "sheet", with any "#A1:C3" or "!A1:C3" part left off.</summary>
        protected static SheetInfo GetSheet(IRequestContext context, WorkbookSession session)
        {
            ParamHelper.Require("sheet", context);
            string name = context.GetValue("sheet");
            int index = name.IndexOf('#');
            if (index < 0) index = name.IndexOf('!');
            if (index > 0) name = name.Substring(0, index);
            SheetInfo sheet = session.FindSheet(name);
            if (sheet == null)
            {
                throw new ExcelFastException("ExcelException", "The sheet [" + name + "] does not exist.");
            }
            return sheet;
        }

        /// <summary>
        /// Sets the row's cells from cell#, dataType# and the values under valueName. A value
        /// starting with "=" is a formula unless AllowFormula is false.
        /// </summary>
        protected static void SetCells(IRequestContext context, SheetInfo sheet, int row, string valueName)
        {
            int count = context.GetValueCount("cell");
            bool allowFormula = ConnectionUtils.ToBoolean(context.GetValue("AllowFormula"), true);
            for (int i = 0; i < count; i++)
            {
                int column = ExcelCommandBase.FindColumn(sheet, context.GetValueAt("cell", i));
                int type = ConnectionUtils.ToInt32(context.GetValueAt("dataType", i), 16);
                string value = context.GetValueAt(valueName, i);
                if (allowFormula && value != null && value.Length > 1 && value[0] == '=')
                {
                    sheet.SetFormula(row, column, value.Substring(1));
                    continue;
                }
                sheet.Set(row, column, ExcelCommandBase.ToCellValue(value, type));
            }
        }

        /// <summary>The value sets of the request: one per RowValueAttr entry, else "value".</summary>
        protected static string[] ValueNames(IRequestContext context)
        {
            int count = context.GetValueCount("RowValueAttr");
            if (count == 0) return new string[] { "value" };
            string[] names = new string[count];
            for (int i = 0; i < count; i++) names[i] = context.GetValueAt("RowValueAttr", i);
            return names;
        }

        /// <summary>Refuses a change when the request marks the workbook read-only.</summary>
        protected static void RequireWritable(IRequestContext context)
        {
            if (ConnectionUtils.ToBoolean(context.GetValue("ReadOnly"), false))
            {
                throw new ExcelFastException("ExcelException", "The workbook is opened read-only.");
            }
        }

        protected static void Commit(WorkbookSession session)
        {
            session.Dirty = true;
            ReaderFactory.Commit(session);
        }
    }
}
