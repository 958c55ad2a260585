using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using S = DocumentFormat.OpenXml.Spreadsheet;

namespace BackEnd.Tests.ConnectorMetadata
{
    /// <summary>
    /// Makes the real .xlsx files the tests use and reads cells back from them, with the Open XML
    /// SDK and not through the part.
    /// </summary>
    internal static class Workbooks
    {
        /// <summary>A workbook with Sheet1 (a header row and three people) and Sheet2, plus the named range "Ages" = Sheet1!$A$1:$B$3.</summary>
        public static string People(string folder)
        {
            // A fresh name per call, so tests sharing a folder never share a workbook.
            string path = Path.Combine(folder, "people-" + Guid.NewGuid().ToString("N") + ".xlsx");
            Create(path, new Dictionary<string, object[][]>
            {
                { "Sheet1", new[] {
                    new object[] { "Name", "Age", "City" },
                    new object[] { "Ann", 31.0, "Oslo" },
                    new object[] { "Bob", 25.0, "Rome" },
                    new object[] { "Cid", 47.0, "Oslo" } } },
                { "Sheet2", new[] { new object[] { "Code" }, new object[] { "X1" } } },
            }, new Dictionary<string, string> { { "Ages", "Sheet1!$A$1:$B$3" } });
            return path;
        }

        /// <summary>
        /// Sheets are added in the order the dictionary yields them. Array row r becomes sheet row
        /// r+1. The names map a defined name to its reference text.
        /// </summary>
        public static void Create(string path, Dictionary<string, object[][]> sheets, Dictionary<string, string> names)
        {
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(path, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart part = document.AddWorkbookPart();
                // Cell format 0 is the default, and format 1 is the one that StyleIndex = 1 refers
                // to.
                part.Workbook = new S.Workbook();
                // Style 1 shows a date (number format 14), for DateTime values.
                part.AddNewPart<WorkbookStylesPart>().Stylesheet = new S.Stylesheet(
                    new S.Fonts(new S.Font()) { Count = 1 },
                    new S.Fills(new S.Fill(new S.PatternFill { PatternType = S.PatternValues.None }), new S.Fill(new S.PatternFill { PatternType = S.PatternValues.Gray125 })) { Count = 2 },
                    new S.Borders(new S.Border()) { Count = 1 },
                    new S.CellFormats(new S.CellFormat(), new S.CellFormat { NumberFormatId = 14, ApplyNumberFormat = true }) { Count = 2 });
                S.Sheets list = part.Workbook.AppendChild(new S.Sheets());
                uint id = 1;
                foreach (KeyValuePair<string, object[][]> sheet in sheets)
                {
                    WorksheetPart sheetPart = part.AddNewPart<WorksheetPart>();
                    S.SheetData data = new S.SheetData();
                    for (int r = 0; r < sheet.Value.Length; r++)
                    {
                        S.Row row = new S.Row { RowIndex = (uint)(r + 1) };
                        for (int c = 0; c < sheet.Value[r].Length; c++)
                        {
                            object value = sheet.Value[r][c];
                            // A null leaves the cell out; a row of nulls becomes a row with no
                            // cells.
                            if (value == null) continue;
                            // Column c gets the single letter 'A'+c, so each row holds at most 26
                            // values; c=2, r=0 gives "C1".
                            S.Cell cell = new S.Cell { CellReference = (char)('A' + c) + (r + 1).ToString() };
                            if (value is DateTime)
                            {
                                // Dates are stored as OLE Automation serials: 2024-05-01 is 45413.
                                cell.CellValue = new S.CellValue(((DateTime)value).ToOADate().ToString(CultureInfo.InvariantCulture));
                                cell.StyleIndex = 1;
                            }
                            else if (value is double)
                            {
                                cell.CellValue = new S.CellValue(((double)value).ToString(CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                // Inline strings, so no shared-string table is written; Read still
                                // handles shared strings for files the tested code saves.
                                cell.DataType = S.CellValues.InlineString;
                                cell.InlineString = new S.InlineString(new S.Text(value.ToString()));
                            }
                            row.AppendChild(cell);
                        }
                        data.AppendChild(row);
                    }
                    sheetPart.Worksheet = new S.Worksheet(data);
                    // SheetId counts from 1, and Id is the relationship id that links the entry to
                    // its worksheet part.
                    list.AppendChild(new S.Sheet { Name = sheet.Key, SheetId = id++, Id = part.GetIdOfPart(sheetPart) });
                }
                // Defined names must follow the Sheets element in the workbook, so they are
                // appended after it.
                if (names != null && names.Count > 0)
                {
                    S.DefinedNames defined = new S.DefinedNames();
                    foreach (KeyValuePair<string, string> name in names) defined.AppendChild(new S.DefinedName(name.Value) { Name = name.Key });
                    part.Workbook.AppendChild(defined);
                }
                part.Workbook.Save();
            }
        }

        /// <summary>The formula of a cell, or null.</summary>
        public static string Formula(string path, string sheetName, string reference)
        {
            using (SpreadsheetDocument document = SpreadsheetDocument.Open(path, false))
            {
                WorkbookPart part = document.WorkbookPart;
                // First throws when the sheet is missing, while Read returns null.
                S.Sheet sheet = part.Workbook.Descendants<S.Sheet>().First(s => s.Name == sheetName);
                S.Cell cell = ((WorksheetPart)part.GetPartById(sheet.Id)).Worksheet.Descendants<S.Cell>().FirstOrDefault(c => c.CellReference == reference);
                // The formula text has no leading '=', as in "C2*2".
                return cell == null || cell.CellFormula == null ? null : cell.CellFormula.Text;
            }
        }

        /// <summary>The text of every cell of a sheet by reference ("A1"), or null when the sheet is missing.</summary>
        public static Dictionary<string, string> Read(string path, string sheetName)
        {
            using (SpreadsheetDocument document = SpreadsheetDocument.Open(path, false))
            {
                WorkbookPart part = document.WorkbookPart;
                S.Sheet sheet = part.Workbook.Descendants<S.Sheet>().FirstOrDefault(s => s.Name == sheetName);
                if (sheet == null) return null;
                // The value of a shared-string cell is an index into this list.
                List<string> shared = part.SharedStringTablePart == null ? new List<string>() :
                    part.SharedStringTablePart.SharedStringTable.Elements<S.SharedStringItem>().Select(i => i.InnerText).ToList();
                Dictionary<string, string> cells = new Dictionary<string, string>();
                foreach (S.Cell cell in ((WorksheetPart)part.GetPartById(sheet.Id)).Worksheet.Descendants<S.Cell>())
                {
                    string text;
                    // Numbers and dates come back as stored, e.g. a date as its serial; a cell
                    // with no value gives null.
                    if (cell.DataType != null && cell.DataType.Value == S.CellValues.InlineString) text = cell.InlineString.InnerText;
                    else if (cell.DataType != null && cell.DataType.Value == S.CellValues.SharedString) text = shared[int.Parse(cell.CellValue.Text)];
                    else text = cell.CellValue == null ? null : cell.CellValue.Text;
                    cells[cell.CellReference.Value] = text;
                }
                return cells;
            }
        }

        /// <summary>
        /// The sheet names in workbook order.
        /// </summary>
        public static string[] SheetNames(string path)
        {
            using (SpreadsheetDocument document = SpreadsheetDocument.Open(path, false))
            {
                return document.WorkbookPart.Workbook.Descendants<S.Sheet>().Select(s => s.Name.Value).ToArray();
            }
        }
    }
}
