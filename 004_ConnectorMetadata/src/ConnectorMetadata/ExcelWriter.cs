using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Appends rows to a sheet below its last used row. The cells are column names (A, B...) or
    /// header names; each value is stored as the type its code gives (3 bool, 6 date, 8/11 number,
    /// anything else text).
    /// </summary>
    internal sealed class ExcelWriter
    {
        private readonly WorkbookSession session;
        private SheetInfo sheet;
        private int[] columns;
        private int lastRow;
        private int written;

        public ExcelWriter(string file)
        {
            session = ReaderFactory.Get(file);
        }

        public void Prepare(string sheetName, ResultList<string> cells, int rowCount)
        {
            sheet = session.FindSheet(sheetName);
            if (sheet == null)
            {
                throw new ExcelFastException("ExcelException", "The sheet [" + sheetName + "] does not exist.");
            }
            columns = new int[cells.Count()];
            for (int i = 0; i < columns.Length; i++) columns[i] = ExcelCommandBase.FindColumn(sheet, cells.Get(i));
        }

        public void Begin()
        {
            RangeDimension used = sheet.GetUsedRange();
            lastRow = used == null ? 0 : used.LastRow;
            written = 0;
        }

        /// <summary>The last used row when writing began.</summary>
        public int GetLastRow()
        {
            return lastRow;
        }

        public void WriteRow(ResultList<string> values, ResultList<string> dataTypes)
        {
            written++;
            for (int i = 0; i < columns.Length && i < values.Count(); i++)
            {
                int type = ConnectionUtils.ToInt32(dataTypes.Get(i), 16);
                sheet.Set(lastRow + written, columns[i], ExcelCommandBase.ToCellValue(values.Get(i), type));
            }
            session.Dirty = true;
        }

        public void Save()
        {
            ReaderFactory.Commit(session);
        }

        public void Close()
        {
        }
    }
}
