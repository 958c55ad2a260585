using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A cursor over the cells of a sheet within bounds.
    /// </summary>
    internal sealed class CellCursor : RowCursor
    {
        private readonly SheetInfo sheet;
        private readonly bool transposed;

        /// <summary>A transposed cursor walks a sheet whose records are columns: its rows are the sheet's columns.</summary>
        public CellCursor(SheetInfo sheet, bool transposed)
        {
            this.sheet = sheet;
            this.transposed = transposed;
        }

        private object Cell()
        {
            // Transposed swaps the arguments, so the cursor's row indexes the sheet's column.
            return transposed ? sheet.Get(GetColumn(), GetRow()) : sheet.Get(GetRow(), GetColumn());
        }

        /// <summary>The cell's text; numbers read as integers for the int type.</summary>
        public override string ReadText(string dataType)
        {
            object value = Cell();
            if (value == null) return null;
            // Only doubles are rounded, and only for int or long. Math.Round rounds halves to
            // even: 2.5 gives 2, 3.5 gives 4.
            if (value is double && (ConnectionUtils.EqualsIgnoreCase(dataType, "int") || ConnectionUtils.EqualsIgnoreCase(dataType, "long")))
            {
                return ((long)Math.Round((double)value)).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            if (value is DateTime) return new DateTimeHelper((DateTime)value).ToString();
            if (value is bool) return (bool)value ? "true" : "false";
            // Invariant culture keeps "." as the decimal separator, including for doubles read
            // under other types.
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public override string ReadCurrentText()
        {
            // No type is given, so numbers are never rounded here.
            return ReadText(null);
        }

        public override string ReadValue()
        {
            return ReadText(null);
        }

        public override void SetCellPosition(int row, int column)
        {
            SetRow(row);
            SetColumn(column);
        }

        public override void SetRange(int row, int column)
        {
            // Moves only the last row and column of the bounds. The first row and column stay as
            // they were.
            Bounds.LastRow = row;
            Bounds.LastColumn = column;
        }

        public override void MoveCursor(int row, int column)
        {
            SetCellPosition(row, column);
        }

        public override void ShiftCursor(int row, int column)
        {
            SetCellPosition(GetRow() + row, GetColumn() + column);
        }

        public override bool HasCell()
        {
            // Only null counts as no cell, so an empty string is a cell.
            return Cell() != null;
        }
    }
}
