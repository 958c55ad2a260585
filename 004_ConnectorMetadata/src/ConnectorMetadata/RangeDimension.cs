using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A block of cells: first and last column, first and last row (from 1). A last row of 0
    /// leaves the end open.
    /// </summary>
    internal sealed class RangeDimension
    {
        public int FirstColumn;
        public int LastColumn;
        public int FirstRow;
        public int LastRow;

        public RangeDimension(int firstColumn, int lastColumn, int firstRow, int lastRow)
        {
            FirstColumn = firstColumn;
            LastColumn = lastColumn;
            FirstRow = firstRow;
            LastRow = lastRow;
        }

        /// <summary>Reads "A1:C9", "A1", "B:D" or "A1:C"; anything else gives null.</summary>
        public static RangeDimension Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            // '$' marks are dropped, so "$A$1:$C$9" reads like "A1:C9"; more than one colon gives
            // null.
            string[] ends = text.Replace("$", "").Split(':');
            if (ends.Length > 2) return null;
            int firstRow, firstColumn, lastRow, lastColumn;
            if (!ParseEnd(ends[0], out firstRow, out firstColumn)) return null;
            // A single cell gives a block whose first and last ends are the same.
            if (ends.Length == 1) return new RangeDimension(firstColumn, firstColumn, firstRow, firstRow);
            if (!ParseEnd(ends[1], out lastRow, out lastColumn)) return null;
            // A start row of 0 becomes 1; a last row of 0 is kept and leaves the end open.
            return new RangeDimension(firstColumn, lastColumn, firstRow == 0 ? 1 : firstRow, lastRow);
        }

        private static bool ParseEnd(string text, out int row, out int column)
        {
            row = 0;
            column = 0;
            // Each end must start with a letter and hold only letters and digits, so row-only ends
            // like "1:3" give null.
            if (text.Length == 0 || !char.IsLetter(text[0])) return false;
            foreach (char c in text) if (!char.IsLetterOrDigit(c)) return false;
            CellReferenceHelper.Parse(text, out row, out column);
            // Success needs a column to have been read; the row may still be 0.
            return column > 0;
        }

        public override string ToString()
        {
            // An open last row writes no row number, as in "A1:C"; a single cell prints both ends.
            return CellReferenceHelper.ColumnName(FirstColumn) + FirstRow + ":" + CellReferenceHelper.ColumnName(LastColumn) + (LastRow > 0 ? LastRow.ToString() : "");
        }
    }
}
