using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Reads the rows of a sheet or range one by one. Each row is an array whose slot 0 holds the
    /// worksheet row number and whose slot c holds the value of column c (A is 1); dates come as
    /// DateTimeHelper. Every row of the range is read, empty ones included.
    /// </summary>
    internal sealed class ExcelRowReader
    {
        private readonly WorkbookSession session;
        private readonly string sheetText;
        private readonly string dimension;
        private readonly int limit;
        private readonly int offset;
        private SheetInfo sheet;
        private RangeDimension range;
        private int row;
        private int read;
        private object[] current;

        public ExcelRowReader(WorkbookSession session, string sheet, int limit, int offset, string dimension, ReadOptions options)
        {
            this.session = session;
            this.sheetText = sheet;
            this.limit = limit;
            this.offset = offset;
            this.dimension = dimension;
        }

        /// <summary>Finds the sheet and the range to read; a named range stands for its cells.</summary>
        public void Initialize()
        {
            string text = sheetText;
            string defined = session.GetDefinedName(text);
            if (defined != null) text = defined.Replace("$", "");
            SheetLocator locator = SheetLocator.Parse(text);
            string name = locator == null ? text : locator.SheetName;
            sheet = session.FindSheet(name);
            if (sheet == null)
            {
                throw new ExcelFastException("ExcelException", "The sheet [" + name + "] does not exist.");
            }
            RangeDimension used = sheet.GetUsedRange();
            range = locator != null ? locator.Range : RangeDimension.Parse(dimension);
            if (range == null)
            {
                range = used ?? new RangeDimension(1, 1, 1, 0);
            }
            else if (range.LastRow <= 0)
            {
                range = new RangeDimension(range.FirstColumn, range.LastColumn, range.FirstRow, used == null ? 0 : used.LastRow);
            }
            row = range.FirstRow + Math.Max(offset, 0) - 1;
            read = 0;
        }

        public RangeDimension GetRange()
        {
            return range;
        }

        public bool Read()
        {
            if (sheet == null) Initialize();
            if (limit >= 0 && read >= limit) return false;
            row++;
            if (range.LastRow <= 0 || row > range.LastRow) return false;
            current = new object[range.LastColumn + 1];
            current[0] = row;
            for (int column = range.FirstColumn; column <= range.LastColumn; column++)
            {
                object value = sheet.Get(row, column);
                current[column] = value is DateTime ? new DateTimeHelper((DateTime)value) : value;
            }
            read++;
            return true;
        }

        public object[] GetCurrentRow()
        {
            return current;
        }

        /// <summary>The type of each slot, from the values of the last row read.</summary>
        public ColumnDescriptor[] GetColumns()
        {
            if (current == null) return null;
            ColumnDescriptor[] columns = new ColumnDescriptor[current.Length];
            columns[0] = new ColumnDescriptor(11);
            for (int i = 1; i < current.Length; i++)
            {
                object value = current[i] is DateTimeHelper ? (object)((DateTimeHelper)current[i]).Value : current[i];
                columns[i] = new ColumnDescriptor(ColumnDescriptor.CodeOf(value));
            }
            return columns;
        }

        public void Close()
        {
            current = null;
        }
    }
}
