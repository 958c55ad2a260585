using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A block of a sheet with a cursor over its cells.
    /// </summary>
    internal sealed class RangeCursor
    {
        private readonly WorkbookSession session;
        private readonly SheetInfo sheet;
        private readonly CellCursor cursor;

        /// <summary>The bounds are the cursor's own: for a transposed cursor, rows are the sheet's columns.</summary>
        public RangeCursor(WorkbookSession session, SheetInfo sheet, RangeDimension bounds, bool transposed)
        {
            this.session = session;
            this.sheet = sheet;
            cursor = new CellCursor(sheet, transposed);
            SetBounds(bounds);
        }

        private void SetBounds(RangeDimension bounds)
        {
            cursor.Bounds = new SheetBounds();
            if (bounds == null) return;
            cursor.Bounds.FirstRow = bounds.FirstRow;
            cursor.Bounds.LastRow = bounds.LastRow;
            cursor.Bounds.FirstColumn = bounds.FirstColumn;
            cursor.Bounds.LastColumn = bounds.LastColumn;
        }

        public string GetSheetName()
        {
            return sheet.Name;
        }

        public RowCursor GetCursor()
        {
            return cursor;
        }

        /// <summary>Puts the cursor on the first cell of the bounds.</summary>
        public void Reset()
        {
            cursor.SetRow(cursor.Bounds.FirstRow);
            cursor.SetColumn(cursor.Bounds.FirstColumn);
        }

        /// <summary>Sets the bounds to an address such as "A1:B2".</summary>
        public void SetRange(string address)
        {
            SheetLocator locator = SheetLocator.Parse(address);
            SetBounds(locator != null ? locator.Range : RangeDimension.Parse(address));
        }
    }
}
