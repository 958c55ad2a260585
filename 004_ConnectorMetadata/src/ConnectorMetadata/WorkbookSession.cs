using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using S = DocumentFormat.OpenXml.Spreadsheet;
using System.Globalization;
using System.Linq;

namespace ConnectorMetadata
{
    /// <summary>
    /// A workbook held in memory: its sheets with their cells and its defined names, read from an
    /// .xlsx file or stream, and written back to it by Save (the sheets' cells are rewritten, the
    /// rest of the package is kept).
    /// </summary>
    internal sealed class WorkbookSession
    {
        private readonly string file;
        private readonly Stream stream;
        private readonly List<SheetInfo> sheets = new List<SheetInfo>();
        private readonly MessageDictionary<string, string> definedNames = new MessageDictionary<string, string>();
        private readonly MessageDictionary<string, string> dimensions = new MessageDictionary<string, string>();
        private bool loaded;

        public WorkbookSession(string file, Stream stream)
        {
            this.file = file;
            this.stream = stream;
        }

        /// <summary>The file path, or the key of the stream the workbook is read from.</summary>
        public string File
        {
            get { return file ?? Key; }
        }

        public string Key;

        public bool Dirty;

        /// <summary>The request settings of the last opener.</summary>
        public ExcelConnection2 Settings;

        public List<SheetInfo> Sheets
        {
            get { Load(); return sheets; }
        }

        public MessageDictionary<string, string> DefinedNames
        {
            get { Load(); return definedNames; }
        }

        public void Close()
        {
            if (!ReaderFactory.IsShared(ReaderFactory.KeyOf(File))) ReaderFactory.Close(File);
        }

        /// <summary>Reads the workbook once; a missing file gives an empty workbook.</summary>
        public void Load()
        {
            if (loaded) return;
            // Set before reading, so a read that throws partway is not retried by later calls.
            loaded = true;
            if (stream == null && !System.IO.File.Exists(file)) return;
            using (SpreadsheetDocument document = OpenDocument(false, null))
            {
                WorkbookPart part = document.WorkbookPart;
                if (part == null || part.Workbook == null) return;
                SharedStringTablePart strings = part.SharedStringTablePart;
                // Shared string cells hold an index into this list, in table order.
                List<string> shared = strings == null || strings.SharedStringTable == null ? new List<string>() :
                    strings.SharedStringTable.Elements<S.SharedStringItem>().Select(i => i.InnerText).ToList();
                HashSet<uint> dateStyles = GetDateStyles(part);
                foreach (S.Sheet sheet in part.Workbook.Descendants<S.Sheet>())
                {
                    SheetInfo info = new SheetInfo(sheet.Name);
                    // Any state other than Visible counts as hidden.
                    info.Hidden = sheet.State != null && sheet.State.Value != S.SheetStateValues.Visible;
                    WorksheetPart sheetPart = (WorksheetPart)part.GetPartById(sheet.Id);
                    foreach (S.Cell cell in sheetPart.Worksheet.Descendants<S.Cell>())
                    {
                        if (cell.CellReference == null) continue;
                        int row, column;
                        CellReferenceHelper.Parse(cell.CellReference.Value, out row, out column);
                        object value = ReadCell(cell, shared, dateStyles);
                        bool hasFormula = cell.CellFormula != null && !string.IsNullOrEmpty(cell.CellFormula.Text);
                        // A formula cell with no cached value is stored as "" so the cell still
                        // exists; BuildSheetData writes a formula over "" with no value.
                        if (value != null || hasFormula) info.Set(row, column, value ?? "");
                        if (hasFormula) info.Formulas[SheetInfo.Key(row, column)] = cell.CellFormula.Text;
                        // The style is kept so Save writes the cell back with the same format.
                        if (cell.StyleIndex != null) info.Styles[SheetInfo.Key(row, column)] = cell.StyleIndex.Value;
                    }
                    sheets.Add(info);
                }
                if (part.Workbook.DefinedNames != null)
                {
                    foreach (S.DefinedName name in part.Workbook.DefinedNames.Elements<S.DefinedName>())
                    {
                        // Names starting with "_xlnm." are the workbook's built-in names and are
                        // kept out of the list.
                        if (name.Name == null || name.Name.Value.StartsWith("_xlnm.")) continue;
                        definedNames.Put(name.Name.Value, name.Text);
                    }
                }
            }
        }

        private SpreadsheetDocument OpenDocument(bool editable, Stream target)
        {
            if (target != null) return SpreadsheetDocument.Open(target, editable);
            if (stream != null)
            {
                // The caller's stream is rewound and copied, so the package is always read from
                // its start and the original is never touched, even when opened editable.
                stream.Position = 0;
                MemoryStream copy = new MemoryStream();
                stream.CopyTo(copy);
                copy.Position = 0;
                return SpreadsheetDocument.Open(copy, editable);
            }
            return SpreadsheetDocument.Open(file, editable);
        }

        private static HashSet<uint> GetDateStyles(WorkbookPart part)
        {
            HashSet<uint> result = new HashSet<uint>();
            if (part.WorkbookStylesPart == null || part.WorkbookStylesPart.Stylesheet == null) return result;
            S.Stylesheet styles = part.WorkbookStylesPart.Stylesheet;
            Dictionary<uint, string> formats = new Dictionary<uint, string>();
            if (styles.NumberingFormats != null)
            {
                foreach (S.NumberingFormat format in styles.NumberingFormats.Elements<S.NumberingFormat>())
                {
                    formats[format.NumberFormatId.Value] = format.FormatCode.Value;
                }
            }
            if (styles.CellFormats == null) return result;
            // The position in CellFormats is what a cell's StyleIndex refers to.
            uint index = 0;
            foreach (S.CellFormat format in styles.CellFormats.Elements<S.CellFormat>())
            {
                uint id = format.NumberFormatId == null ? 0 : format.NumberFormatId.Value;
                string code;
                // Built-in number formats 14 to 22 and 45 to 47 are the standard's date and time
                // formats; custom ones are judged by their code.
                bool isDate = (id >= 14 && id <= 22) || (id >= 45 && id <= 47) ||
                    (formats.TryGetValue(id, out code) && IsDateFormat(code));
                if (isDate) result.Add(index);
                index++;
            }
            return result;
        }

        private static bool IsDateFormat(string code)
        {
            // Quoted literals and bracketed parts are removed first, so "0.00 \"days\"" or
            // "[Red]0" do not count as dates, while "dd/mm/yyyy" and "[h]:mm" do.
            string text = System.Text.RegularExpressions.Regex.Replace(code ?? "", "\"[^\"]*\"|\\[[^\\]]*\\]", "").ToLowerInvariant();
            return text.IndexOfAny(new char[] { 'y', 'd', 'h', 's' }) >= 0 || text.Contains("m/") || text.Contains("mm");
        }

        private static object ReadCell(S.Cell cell, List<string> shared, HashSet<uint> dateStyles)
        {
            if (cell.DataType != null && cell.DataType.Value == S.CellValues.InlineString)
            {
                return cell.InlineString == null ? "" : cell.InlineString.InnerText;
            }
            if (cell.CellValue == null) return null;
            string text = cell.CellValue.Text;
            if (cell.DataType != null)
            {
                if (cell.DataType.Value == S.CellValues.SharedString)
                {
                    // Non-integer text throws FormatException; an index past the end of the table
                    // gives "".
                    int index = int.Parse(text, CultureInfo.InvariantCulture);
                    return index < shared.Count ? shared[index] : "";
                }
                // Only "1" reads as true.
                if (cell.DataType.Value == S.CellValues.Boolean) return text == "1";
                if (cell.DataType.Value == S.CellValues.String || cell.DataType.Value == S.CellValues.Error) return text;
            }
            double number;
            // Text that is not a number comes back as the raw text.
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return text;
            if (cell.StyleIndex != null && dateStyles.Contains(cell.StyleIndex.Value))
            {
                // A number outside the range FromOADate accepts throws ArgumentException and is
                // returned as the plain number.
                try { return DateTime.FromOADate(number); } catch (ArgumentException) { }
            }
            return number;
        }

        public SheetInfo FindSheet(string name)
        {
            foreach (SheetInfo sheet in Sheets)
            {
                // Sheet names match ignoring case.
                if (ConnectionUtils.EqualsIgnoreCase(sheet.Name, name)) return sheet;
            }
            return null;
        }

        public SheetInfo AddSheet(string name)
        {
            SheetInfo sheet = new SheetInfo(name);
            // Going through Sheets loads the file first, so a later Load cannot add the file's
            // sheets after this one.
            Sheets.Add(sheet);
            Dirty = true;
            return sheet;
        }

        public bool RemoveSheet(string name)
        {
            SheetInfo sheet = FindSheet(name);
            if (sheet == null) return false;
            sheets.Remove(sheet);
            Dirty = true;
            return true;
        }

        /// <summary>The text of a defined name, such as "Sheet1!$A$1:$B$3", or null.</summary>
        public string GetDefinedName(string name)
        {
            foreach (KeyValuePair<string, string> entry in DefinedNames)
            {
                if (ConnectionUtils.EqualsIgnoreCase(entry.Key, name)) return entry.Value;
            }
            return null;
        }

        public string GetDimension(string sheet)
        {
            // Keys are lowercased, so lookups ignore case; a null sheet name throws.
            return dimensions.Get(sheet.ToLowerInvariant());
        }

        public void SetDimension(string sheet, string dimension)
        {
            dimensions.Put(sheet.ToLowerInvariant(), dimension);
        }

        /// <summary>Writes the sheets back to the file or stream the workbook came from.</summary>
        public void Save()
        {
            Load();
            MemoryStream buffer = new MemoryStream();
            // An empty stream counts as no workbook, so a new package is created for it.
            bool exists = stream != null ? stream.Length > 0 : System.IO.File.Exists(file);
            if (exists)
            {
                // The package is edited in a buffer; the source is overwritten only once the whole
                // package is written.
                if (stream != null) { stream.Position = 0; stream.CopyTo(buffer); }
                else { byte[] bytes = System.IO.File.ReadAllBytes(file); buffer.Write(bytes, 0, bytes.Length); }
                buffer.Position = 0;
                using (SpreadsheetDocument document = SpreadsheetDocument.Open(buffer, true)) WriteSheets(document);
            }
            else
            {
                using (SpreadsheetDocument document = SpreadsheetDocument.Create(buffer, SpreadsheetDocumentType.Workbook))
                {
                    WorkbookPart part = document.AddWorkbookPart();
                    part.Workbook = new S.Workbook(new S.Sheets());
                    WriteSheets(document);
                }
            }
            // Read after the using block, because disposing the document is what writes its parts
            // into the buffer.
            byte[] result = buffer.ToArray();
            if (stream != null)
            {
                stream.Position = 0;
                // Truncated first so a shorter package leaves no old bytes at the end.
                stream.SetLength(0);
                stream.Write(result, 0, result.Length);
                stream.Flush();
            }
            else
            {
                System.IO.File.WriteAllBytes(file, result);
            }
            // Cleared only after the write has succeeded.
            Dirty = false;
        }

        private void WriteSheets(SpreadsheetDocument document)
        {
            WorkbookPart part = document.WorkbookPart;
            S.Sheets list = part.Workbook.GetFirstChild<S.Sheets>();
            if (list == null) list = part.Workbook.AppendChild(new S.Sheets());
            // Copied to a list because sheets are removed while iterating.
            foreach (S.Sheet sheet in list.Elements<S.Sheet>().ToList())
            {
                // Sheets in the file that the session no longer has are removed along with their
                // parts.
                if (FindSheet(sheet.Name) == null)
                {
                    part.DeletePart(part.GetPartById(sheet.Id));
                    sheet.Remove();
                }
            }
            // One above the largest remaining id, or 1 when none are left; ids 1 and 3 give 4.
            uint nextId = list.Elements<S.Sheet>().Select(s => s.SheetId.Value).DefaultIfEmpty(0u).Max() + 1;
            foreach (SheetInfo info in sheets)
            {
                // An existing sheet is matched by name ignoring case and its part reused, so only
                // its cell data changes.
                S.Sheet sheet = list.Elements<S.Sheet>().FirstOrDefault(s => ConnectionUtils.EqualsIgnoreCase(s.Name, info.Name));
                WorksheetPart sheetPart;
                if (sheet == null)
                {
                    sheetPart = part.AddNewPart<WorksheetPart>();
                    sheetPart.Worksheet = new S.Worksheet(new S.SheetData());
                    list.AppendChild(new S.Sheet { Name = info.Name, SheetId = nextId++, Id = part.GetIdOfPart(sheetPart) });
                }
                else
                {
                    sheetPart = (WorksheetPart)part.GetPartById(sheet.Id);
                }
                S.SheetData data = sheetPart.Worksheet.GetFirstChild<S.SheetData>();
                S.SheetData fresh = BuildSheetData(info, part);
                // Only SheetData is replaced; the rest of the worksheet is kept.
                if (data == null) sheetPart.Worksheet.AppendChild(fresh); else sheetPart.Worksheet.ReplaceChild(fresh, data);
                S.SheetDimension dimension = sheetPart.Worksheet.GetFirstChild<S.SheetDimension>();
                // The stored dimension may not match the rewritten cells, so it is dropped.
                if (dimension != null) dimension.Remove();
                sheetPart.Worksheet.Save();
            }
            if (part.Workbook.CalculationProperties == null) part.Workbook.AppendChild(new S.CalculationProperties());
            // Formulas written without values are recalculated when the workbook is opened.
            part.Workbook.CalculationProperties.FullCalculationOnLoad = true;
            part.Workbook.Save();
        }

        private S.SheetData BuildSheetData(SheetInfo info, WorkbookPart part)
        {
            S.SheetData data = new S.SheetData();
            // Each row's cells come from a SortedDictionary, so they are written in ascending
            // column order.
            foreach (KeyValuePair<int, SortedDictionary<int, object>> rowEntry in info.Cells)
            {
                S.Row row = new S.Row { RowIndex = (uint)rowEntry.Key };
                foreach (KeyValuePair<int, object> cellEntry in rowEntry.Value)
                {
                    S.Cell cell = new S.Cell { CellReference = CellReferenceHelper.ToReference(rowEntry.Key, cellEntry.Key) };
                    object value = cellEntry.Value;
                    long key = SheetInfo.Key(rowEntry.Key, cellEntry.Key);
                    string formula;
                    uint style;
                    if (info.Styles.TryGetValue(key, out style)) cell.StyleIndex = style;
                    if (info.Formulas.TryGetValue(key, out formula))
                    {
                        cell.CellFormula = new S.CellFormula(formula);
                        // A formula with no value yet is left for the workbook to work out.
                        if ("".Equals(value))
                        {
                            row.AppendChild(cell);
                            continue;
                        }
                    }
                    if (value is double || value is int || value is long || value is decimal)
                    {
                        // "R" keeps the double exact on reading back; long and decimal values pass
                        // through double and can lose digits beyond its precision.
                        cell.CellValue = new S.CellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
                    }
                    else if (value is bool)
                    {
                        cell.DataType = S.CellValues.Boolean;
                        cell.CellValue = new S.CellValue((bool)value ? "1" : "0");
                    }
                    else if (value is DateTime)
                    {
                        // Dates are stored as serial numbers with a date format, as Excel keeps them.
                        cell.CellValue = new S.CellValue(((DateTime)value).ToOADate().ToString("R", CultureInfo.InvariantCulture));
                        // A style without a date format is replaced by the date style so the value
                        // reads back as a DateTime; the cell's other formatting is lost.
                        if (cell.StyleIndex == null || !GetDateStyles(part).Contains(cell.StyleIndex.Value)) cell.StyleIndex = DateStyle(part);
                    }
                    else
                    {
                        // Everything else, strings included, is written inline, so no shared
                        // string table is needed; a null value becomes "".
                        cell.DataType = S.CellValues.InlineString;
                        // Preserve keeps leading and trailing spaces.
                        cell.InlineString = new S.InlineString(new S.Text(Convert.ToString(value, CultureInfo.InvariantCulture)) { Space = SpaceProcessingModeValues.Preserve });
                    }
                    row.AppendChild(cell);
                }
                data.AppendChild(row);
            }
            return data;
        }

        /// <summary>
        /// The index of a cell format showing date and time (number format 22), added to the
        /// workbook's styles (made when it has none) the first time it is needed.
        /// </summary>
        private static uint DateStyle(WorkbookPart part)
        {
            WorkbookStylesPart stylesPart = part.WorkbookStylesPart ?? part.AddNewPart<WorkbookStylesPart>();
            if (stylesPart.Stylesheet == null)
            {
                // A minimal stylesheet: one font, the two leading fills (None and Gray125), one
                // border and one default cell format at index 0.
                stylesPart.Stylesheet = new S.Stylesheet(
                    new S.Fonts(new S.Font()) { Count = 1 },
                    new S.Fills(new S.Fill(new S.PatternFill { PatternType = S.PatternValues.None }), new S.Fill(new S.PatternFill { PatternType = S.PatternValues.Gray125 })) { Count = 2 },
                    new S.Borders(new S.Border()) { Count = 1 },
                    new S.CellFormats(new S.CellFormat()) { Count = 1 });
            }
            S.Stylesheet styles = stylesPart.Stylesheet;
            if (styles.CellFormats == null) styles.CellFormats = new S.CellFormats(new S.CellFormat()) { Count = 1 };
            uint index = 0;
            foreach (S.CellFormat format in styles.CellFormats.Elements<S.CellFormat>())
            {
                // An existing format with number format 22 is reused instead of adding another.
                if (format.NumberFormatId != null && format.NumberFormatId.Value == 22) return index;
                index++;
            }
            styles.CellFormats.AppendChild(new S.CellFormat { NumberFormatId = 22, FontId = 0, FillId = 0, BorderId = 0, ApplyNumberFormat = true });
            // The new format's index equals the old count; with 3 formats it gets index 3 and
            // Count becomes 4.
            styles.CellFormats.Count = index + 1;
            stylesPart.Stylesheet.Save();
            return index;
        }
    }
}
