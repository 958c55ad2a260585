using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A workbook as one user connection reads it: readers over its sheets and the dimensions
    /// found for them.
    /// </summary>
    internal sealed class ExcelSession
    {
        private readonly WorkbookSession workbook;

        public ExcelSession(WorkbookSession workbook)
        {
            this.workbook = workbook;
        }

        public WorkbookSession Workbook
        {
            get { return workbook; }
        }

        public string GetDimension(string sheet)
        {
            return workbook.GetDimension(sheet);
        }

        public void SetDimension(string sheet, string dimension)
        {
            workbook.SetDimension(sheet, dimension);
        }

        public ExcelRowReader OpenReader(string queryId, string sheet, int limit, int offset, string dimension, ReadOptions options)
        {
            return new ExcelRowReader(workbook, sheet, limit, offset, dimension, options);
        }

        public ExcelRowReader OpenScanReader(string sheet, ScanOptions options)
        {
            return new ExcelRowReader(workbook, sheet, -1, options.Offset, options.Dimension, options.Options);
        }

        /// <summary>A defined name becomes its sheet and range ("Sheet1!A1:B3"); other names give null.</summary>
        public string ResolveSheetName(string sheet)
        {
            string defined = workbook.GetDefinedName(sheet);
            return defined == null ? null : defined.Replace("$", "");
        }
    }
}
