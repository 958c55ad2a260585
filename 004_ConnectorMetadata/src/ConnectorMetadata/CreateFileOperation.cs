using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Creates a sheet whose first row holds the column names (replacing one of the same name
    /// when "overwrite" is set), or with no sheet named, an empty workbook file; saves at once.
    /// </summary>
    internal sealed class CreateFileOperation : FileOperationBase, ActionBase
    {
        public void Execute(IRequestContext context)
        {
            ParamHelper.Require("file", context);
            WorkbookSession session = ReaderFactory.Get(context.GetValue("file"));
            session.Load();
            string sheetName = context.GetValue("sheet");
            if (string.IsNullOrEmpty(sheetName))
            {
                if (session.Sheets.Count == 0) session.AddSheet("Sheet1");
            }
            else
            {
                if (session.FindSheet(sheetName) != null)
                {
                    if (!ConnectionUtils.ToBoolean(context.GetValue("overwrite"), false))
                    {
                        throw new ExcelFastException("CreateWorksheetException", "The \"" + sheetName + "\" sheet already exists.");
                    }
                    session.RemoveSheet(sheetName);
                }
                SheetInfo sheet = session.AddSheet(sheetName);
                string[] names = ConnectionUtils.Split(context.GetValue("columnnames"), ",");
                for (int i = 0; i < names.Length; i++) sheet.Set(1, i + 1, names[i]);
            }
            session.Dirty = true;
            session.Save();
            context.SetValue("success", "true");
            context.WriteRow();
        }
    }
}
