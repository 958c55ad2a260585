using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.Globalization;

namespace ConnectorMetadata
{
    /// <summary>
    /// Base of the workbook commands, with the helpers they share: the session cache, the
    /// request's workbook, ranges, header columns and row ids.
    /// </summary>
    internal class ExcelCommandBase
    {
        public static readonly ExcelSessionCache SessionCache = new ExcelSessionCache();

        public static string GetOption(IRequestContext context, string name, string defaultValue)
        {
            return ConnectionUtils.DefaultIfEmpty(context.GetValue(name), defaultValue);
        }

        /// <summary>Only the Open XML workbook forms are read: .xlsx, .xlsm, .xltx, .xltm, or a stream.</summary>
        public static bool IsSupportedVersion(IRequestContext context)
        {
            string file = context.GetValue("file");
            if (string.IsNullOrEmpty(file) || file.StartsWith("stream:")) return true;
            string extension = Path.GetExtension(file).ToLowerInvariant();
            return extension == ".xlsx" || extension == ".xlsm" || extension == ".xltx" || extension == ".xltm" || extension == "";
        }

        public static ExcelConnection2 CreateConnection(IRequestContext context)
        {
            ExcelConnection2 connection = new ExcelConnection2();
            connection.File = context.GetValue("file");
            connection.FileKey = ReaderFactory.KeyOf(connection.File);
            connection.HeaderLocation = context.GetValue("headerlocation");
            return connection;
        }

        /// <summary>
        /// The cells of a sheet, a "sheet#A1:C9" block or a defined name, past the header when
        /// the sheet has one. A sheet whose records run across columns is walked transposed, its
        /// header being the first column.
        /// </summary>
        public static RangeCursor OpenRange(WorkbookSession session, string sheet)
        {
            string text = sheet;
            string defined = session.GetDefinedName(text);
            if (defined != null) text = defined.Replace("$", "");
            SheetLocator locator = SheetLocator.Parse(text);
            string name = locator == null ? text : locator.SheetName;
            SheetInfo info = session.FindSheet(name);
            if (info == null)
            {
                throw new ExcelFastException("QueryException", "The sheet [" + name + "] does not exist.");
            }
            RangeDimension used = info.GetUsedRange();
            RangeDimension bounds = locator != null ? locator.Range : used;
            if (bounds != null && bounds.LastRow <= 0 && used != null) bounds = new RangeDimension(bounds.FirstColumn, bounds.LastColumn, bounds.FirstRow, used.LastRow);
            bool header = session.Settings == null || session.Settings.HasHeader(info.Name);
            bool horizontal = session.Settings != null && session.Settings.IsHorizontal(info.Name);
            if (bounds != null && horizontal)
            {
                bounds = new RangeDimension(bounds.FirstRow, bounds.LastRow, bounds.FirstColumn + (header ? 1 : 0), bounds.LastColumn);
            }
            else if (bounds != null && header)
            {
                bounds = new RangeDimension(bounds.FirstColumn, bounds.LastColumn, bounds.FirstRow + 1, bounds.LastRow);
            }
            return new RangeCursor(session, info, bounds, horizontal);
        }

        /// <summary>
        /// The columns of a sheet or block: their letters, the header text of the first row when
        /// the sheet has a header, and the type of the first data row's values.
        /// </summary>
        public static ResultList<HeaderColumn> GetHeaderColumns(IRequestContext context, string sheet)
        {
            ExcelConnection2 connection = CreateConnection(context);
            WorkbookSession session = ReaderFactory.Open(connection, false, true);
            string text = sheet;
            string defined = session.GetDefinedName(text);
            if (defined != null) text = defined.Replace("$", "");
            SheetLocator locator = SheetLocator.Parse(text);
            SheetInfo info = session.FindSheet(locator == null ? text : locator.SheetName);
            ResultList<HeaderColumn> result = new ResultList<HeaderColumn>();
            if (info == null) return result;
            RangeDimension bounds = locator != null ? locator.Range : info.GetUsedRange();
            if (bounds == null) return result;
            bool header = connection.HasHeader(info.Name);
            if (connection.IsHorizontal(info.Name))
            {
                // Records run across columns: each row is a field, named by its first cell.
                for (int row = bounds.FirstRow; row <= bounds.LastRow; row++)
                {
                    HeaderColumn item = new HeaderColumn();
                    item.InternalName = row.ToString(CultureInfo.InvariantCulture);
                    item.HeaderName = header ? ParamHelper.ToText(info.Get(row, bounds.FirstColumn)) : null;
                    object sample = info.Get(row, bounds.FirstColumn + (header ? 1 : 0));
                    item.DataType = DataTypeNames.FromCode(ColumnDescriptor.CodeOf(sample) == 0 ? 16 : ColumnDescriptor.CodeOf(sample));
                    result.Add(item);
                }
                return result;
            }
            for (int column = bounds.FirstColumn; column <= bounds.LastColumn; column++)
            {
                HeaderColumn item = new HeaderColumn();
                item.InternalName = CellReferenceHelper.ColumnName(column);
                item.HeaderName = header ? ParamHelper.ToText(info.Get(bounds.FirstRow, column)) : null;
                object sample = info.Get(bounds.FirstRow + (header ? 1 : 0), column);
                item.DataType = DataTypeNames.FromCode(ColumnDescriptor.CodeOf(sample) == 0 ? 16 : ColumnDescriptor.CodeOf(sample));
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// For each column, the alias its rich text goes to when the column is listed in
        /// rtfColumns ("A;B;" against "x;y;"), else null.
        /// </summary>
        public static string[] GetRtfColumnMap(string[] columns, string rtfColumns, string rtfMappings)
        {
            string[] result = new string[columns.Length];
            string[] names = ConnectionUtils.Split(rtfColumns, ";");
            string[] aliases = ConnectionUtils.Split(rtfMappings, ";");
            for (int i = 0; i < columns.Length; i++)
            {
                for (int k = 0; k < names.Length && k < aliases.Length; k++)
                {
                    if (names[k].Length > 0 && ConnectionUtils.EqualsIgnoreCase(names[k], columns[i])) result[i] = aliases[k];
                }
            }
            return result;
        }

        /// <summary>The row id is the worksheet row number.</summary>
        public static int ToRowId(int row)
        {
            return row;
        }

        /// <summary>Repeated names (without case) get the running count: Name, Name1, Name2.</summary>
        public static string[] MakeUniqueNames(string[] names)
        {
            string[] result = new string[names.Length];
            Dictionary<string, int> counts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i] ?? "";
                int count;
                if (counts.TryGetValue(name, out count))
                {
                    result[i] = name + count;
                    counts[name] = count + 1;
                }
                else
                {
                    result[i] = name;
                    counts[name] = 1;
                }
            }
            return result;
        }

        /// <summary>The column a cell name stands for: a header text of the first row, else a column letter.</summary>
        public static int FindColumn(SheetInfo sheet, string cell)
        {
            RangeDimension used = sheet.GetUsedRange();
            if (used != null)
            {
                for (int column = used.FirstColumn; column <= used.LastColumn; column++)
                {
                    object header = sheet.Get(used.FirstRow, column);
                    if (header is string && ConnectionUtils.EqualsIgnoreCase((string)header, cell)) return column;
                }
            }
            int index = CellReferenceHelper.ColumnIndex(cell);
            if (index <= 0 || CellReferenceHelper.ColumnName(index) != (cell ?? "").ToUpperInvariant())
            {
                throw new ExcelFastException("ExcelException", "The column [" + cell + "] does not exist.");
            }
            return index;
        }

        /// <summary>The value to store for a text and its type code; an empty text clears the cell.</summary>
        public static object ToCellValue(string value, int type)
        {
            if (string.IsNullOrEmpty(value)) return null;
            double number;
            DateTime date;
            bool flag;
            switch (type)
            {
                case 3:
                    if (bool.TryParse(value, out flag)) return flag;
                    break;
                case 6:
                    if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) return date;
                    break;
                case 2: case 4: case 5: case 7: case 8: case 11:
                    if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return number;
                    break;
            }
            return value;
        }
    }
}
