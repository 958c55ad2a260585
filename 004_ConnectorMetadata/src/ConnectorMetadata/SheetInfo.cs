using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// One worksheet of a loaded workbook: its name, whether it is hidden, and its cells by row
    /// and column (both from 1). A cell holds a string, double, bool or DateTime, and its formula
    /// when it has one.
    /// </summary>
    internal sealed class SheetInfo
    {
        public string Name;

        public bool Hidden;

        public readonly SortedDictionary<int, SortedDictionary<int, object>> Cells = new SortedDictionary<int, SortedDictionary<int, object>>();

        public readonly Dictionary<long, string> Formulas = new Dictionary<long, string>();

        /// <summary>The style index each styled cell had in the file, kept when the sheet is written.</summary>
        public readonly Dictionary<long, uint> Styles = new Dictionary<long, uint>();

        public SheetInfo(string name)
        {
            Name = name;
        }

        public object Get(int row, int column)
        {
            SortedDictionary<int, object> cells;
            object value;
            return Cells.TryGetValue(row, out cells) && cells.TryGetValue(column, out value) ? value : null;
        }

        /// <summary>Sets a cell; null removes it.</summary>
        public void Set(int row, int column, object value)
        {
            SortedDictionary<int, object> cells;
            if (!Cells.TryGetValue(row, out cells))
            {
                if (value == null) return;
                cells = new SortedDictionary<int, object>();
                Cells[row] = cells;
            }
            Formulas.Remove(Key(row, column));
            if (value == null) cells.Remove(column); else cells[column] = value;
            if (cells.Count == 0) Cells.Remove(row);
        }

        /// <summary>The key of a cell in Formulas and Styles.</summary>
        public static long Key(int row, int column)
        {
            return ((long)row << 16) | (uint)column;
        }

        /// <summary>Sets a formula (without its "="); its value is worked out when the workbook is opened.</summary>
        public void SetFormula(int row, int column, string formula)
        {
            Set(row, column, "");
            Formulas[Key(row, column)] = formula;
        }

        /// <summary>The used range, or null for a sheet with no cells.</summary>
        public RangeDimension GetUsedRange()
        {
            if (Cells.Count == 0) return null;
            int firstColumn = int.MaxValue, lastColumn = 0, firstRow = int.MaxValue, lastRow = 0;
            foreach (KeyValuePair<int, SortedDictionary<int, object>> row in Cells)
            {
                if (row.Value.Count == 0) continue;
                firstRow = Math.Min(firstRow, row.Key);
                lastRow = Math.Max(lastRow, row.Key);
                foreach (int column in row.Value.Keys)
                {
                    firstColumn = Math.Min(firstColumn, column);
                    lastColumn = Math.Max(lastColumn, column);
                }
            }
            return lastRow == 0 ? null : new RangeDimension(firstColumn, lastColumn, firstRow, lastRow);
        }

        /// <summary>Removes a row and moves the rows below it up by one.</summary>
        public void DeleteRow(int row)
        {
            SortedDictionary<int, SortedDictionary<int, object>> moved = new SortedDictionary<int, SortedDictionary<int, object>>();
            foreach (KeyValuePair<int, SortedDictionary<int, object>> entry in Cells)
            {
                if (entry.Key < row) moved[entry.Key] = entry.Value;
                else if (entry.Key > row) moved[entry.Key - 1] = entry.Value;
            }
            Cells.Clear();
            foreach (KeyValuePair<int, SortedDictionary<int, object>> entry in moved) Cells[entry.Key] = entry.Value;
            ShiftUp(Formulas, row);
            ShiftUp(Styles, row);
        }

        /// <summary>Drops the keys of a deleted row and moves those below it up by one row.</summary>
        private static void ShiftUp<T>(Dictionary<long, T> cells, int row)
        {
            List<KeyValuePair<long, T>> entries = new List<KeyValuePair<long, T>>(cells);
            cells.Clear();
            foreach (KeyValuePair<long, T> entry in entries)
            {
                int entryRow = (int)(entry.Key >> 16);
                int column = (int)(entry.Key & 0xffff);
                if (entryRow < row) cells[entry.Key] = entry.Value;
                else if (entryRow > row) cells[Key(entryRow - 1, column)] = entry.Value;
            }
        }
    }
}
