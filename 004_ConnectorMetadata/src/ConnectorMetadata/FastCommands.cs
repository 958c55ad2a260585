/*
 * Excel-backed commands for a data connector: each class's Execute reads its inputs from an
 * IRequestContext and reports results by setting context values and calling WriteRow once per
 * output row. The grid read and its column description get a cached ExcelSession through the
 * connection's _userconnection property. The sheet query and the column listing open the workbook
 * through ExcelCommandBase helpers, the sheet listing uses a WorkbookReader, and the insert writes
 * through an ExcelWriter. Paging state travels in the rows@next value in two formats:
 * NextRowToken's comma-separated text for the grid read, and a bare row number for the sheet
 * query. RowCursor walks a rectangular range cell by cell in row-major order, and the sheet query
 * drives it with a do-while loop that reads the current cell before moving.
 */
using System;
using System.Collections;

namespace ConnectorMetadata {
    /// <summary>
    /// Reads sheet rows into the context output in pages, applying the parsed query's LIMIT and
    /// OFFSET, the header row, empty-row filtering and null-value mapping taken from the connection
    /// properties.
    /// </summary>
    internal class FastGetCommand : ExcelCommandBase, ActionBase {

        public string GetCommandText() {
            return "";
        }

        /// <summary>
        /// 그리드(sheet) 데이타를 가져온다.
        /// </summary>
        /// <param name="context">The request context.</param>
        public void Execute(IRequestContext context) {
            // The session is looked up by the connection's _userconnection property; a failure
            // here, like failures in the later steps, is rethrown as an AuthException tagged
            // FastGet.
            EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection) context.GetObject("connection");
            ExcelSession session = null;

            try {
                session = ExcelCommandBase.SessionCache.GetSession(connection.GetConnectionProperty("_userconnection"), context);
            } catch (Exception ex) {
                throw new AuthException("FastGet", ConnectionUtils.GetMessage(ex));
            }

            ParamHelper.Require("sheet", context);
            string sheet = context.GetValue("sheet");
            // Comma-separated texts that are read as null; a cell whose text matches one of them
            // is left unset, or set to an empty string when nullAsEmpty holds.
            string[] nullValues = ConnectionUtils.SplitByChar(context.GetValue("nullvalues"), ',');
            ExcelRowReader reader;
            // Header defaults to true, and showemptyrows and ignorecalcerror default to false;
            // each of the two value modes is on only when its property equals the given word,
            // ignoring case.
            bool header = ConnectionUtils.ToBoolean(connection.GetConnectionProperty("Header"), true);
            bool emptyAsNull = ConnectionUtils.EqualsIgnoreCase(connection.GetConnectionProperty("emptyvaluemode"), "readasnull");
            bool nullAsEmpty = ConnectionUtils.EqualsIgnoreCase(connection.GetConnectionProperty("nullvaluemode"), "readasempty");
            bool showEmptyRows = ConnectionUtils.ToBoolean(connection.GetConnectionProperty("showemptyrows"), false);
            bool ignoreCalcError = ConnectionUtils.ToBoolean(connection.GetConnectionProperty("ignorecalcerror"), false);
            // An explicit Dimension property wins; otherwise the dimension the session holds for
            // this sheet is used.
            string dimension = ConnectionUtils.DefaultIfEmpty(connection.GetConnectionProperty("Dimension"), session.GetDimension(sheet));
            string nextToken = context.GetValue("rows@next");
            string queryId = (string) context.GetObject("queryid");
            EvdeFen.Sql.SqlParser query = (EvdeFen.Sql.SqlParser) context.GetObject("query");
            // A limit of -1 means no limit; offset counts kept rows still to be dropped before
            // output starts.
            int offset = 0;
            int limit = -1;

            try {
                // The LIMIT is taken only when the query has no criteria, so a filtered query
                // reads here without a row cap.
                if (query.GetSelect().GetCriteria() == null) {
                    limit = query.GetSelect().GetLimit();
                }
                // A missing OFFSET (-1) becomes 0, and a header adds one more, so OFFSET 10 with
                // Header true drops 11 kept rows.
                offset = query.GetSelect().GetOffset() != -1 ? query.GetSelect().GetOffset() : 0;
                if (header) {
                    offset++;
                }

                ReadOptions options = new ReadOptions();
                options.IgnoreCalcError = ignoreCalcError;

                // With empty rows shown, the reader is given the limit and offset itself and the
                // local counters are reset to no limit and no offset, so the loop below does not
                // apply them a second time.
                if (showEmptyRows) {
                    reader = session.OpenReader(queryId, sheet, limit, offset, dimension, options);
                    offset = 0;
                    limit = -1;
                } else {
                    // Otherwise the reader covers the whole range and the loop applies limit and
                    // offset; on a follow-up page the offset is cleared, since the first page
                    // already dropped those rows.
                    reader = session.OpenReader(queryId, sheet, -1, 0, dimension, options);
                    if (!ConnectionUtils.IsNullOrEmpty(nextToken)) {
                        offset = 0;
                    }
                }
            } catch (Exception ex) {
                throw new AuthException("FastGet", ConnectionUtils.GetMessage(ex));
            }

            // Rows per page: 2048 (0x800) unless PageSize is given.
            int pageSize = ConnectionUtils.ToInt32(context.GetValue("PageSize"), 0x800);
            string next = context.GetValue("rows@next");
            // The reader is initialized only on the first page; follow-up pages, marked by a
            // rows@next value, skip this step.
            if (ConnectionUtils.IsNullOrEmpty(next)) {
                try {
                    reader.Initialize();
                } catch (Exception ex) {
                    throw new AuthException("FastGet", ConnectionUtils.GetMessage(ex));
                }
            }

            // Rows numbered below the reader's first range row are skipped in the loop; with no
            // range this bound stays 0.
            int firstRow = 0;
            RangeDimension range = reader.GetRange();
            if (range != null) {
                firstRow = range.FirstRow;
            }

            // Requested columns arrive as a semicolon list of internal names, each turned by
            // ColumnHelper.ColumnIndex into the position read from every reader row array.
            string[] columns = ConnectionUtils.Split(context.GetValue("internalcolumns"), ";");
            int[] columnIndexes = new int[columns.Length];
            for (int index = 0; index < columnIndexes.Length; index++) {
                columnIndexes[index] = ColumnHelper.ColumnIndex(columns[index]);
            }

            ConnectionProperties output = context.GetOutput();
            output.SetUseIndexes(true);
            // Output slot 0 holds rowid and each requested column takes its list position plus
            // one: for columns A;C the map is rowid to 0, A to 1, C to 2.
            PathList columnMap = new PathList();
            int rowIdIndex = 0;
            int firstValueIndex = 1;
            for (int index = 0; index < columns.Length; index++) {
                columnMap.Put(columns[index], (object) (index + firstValueIndex));
            }

            columnMap.Put("rowid", (object) rowIdIndex);
            output.SetColumnIndexes((Hashtable) columnMap);
            // rowCount counts rows kept on this page; it is raised as each row is read and lowered
            // again when the row is dropped as empty or by the offset. The returned count is the
            // text after the last comma of the token, so a comma in a sheet name does not disturb
            // it: "My,Sheet,300,2048" gives 2048.
            int rowCount = 0;
            // The rows of earlier pages count toward the limit; the token carries their number.
            int returned = ConnectionUtils.IsNullOrEmpty(next) ? 0 : ConnectionUtils.ToInt32(next.Substring(next.LastIndexOf(',') + 1), 0);

            try {
                // A limit reached before any row is read, as LIMIT 0 is, returns no row.
                while ((limit == -1 || returned + rowCount < limit) && reader.Read()) {
                    // Slot 0 of each reader row holds its sheet row number; requested columns are
                    // read through the indexes worked out above.
                    object[] values = reader.GetCurrentRow();
                    int rowNumber = (int) values[rowIdIndex];

                    // Rows above the first range row are skipped before rowCount is raised, so
                    // they never count toward the page, the offset or the limit.
                    if (firstRow > rowNumber) {
                        continue;
                    }

                    rowCount++;
                    // The row is sized to every slot of the column map so values can be set by
                    // index; slots of null-like cells are simply not set.
                    ObjectList row = new ObjectList(columnMap.Count());
                    row.SetCount(columnMap.Count());
                    row.Set(rowIdIndex, (object) (string.Concat(rowNumber)));

                    bool isEmpty = true;

                    for (int index = 0; index < columns.Length; index++) {
                        object value = values[columnIndexes[index]];

                        // A null cell is set to an empty string only in readasempty mode and is
                        // otherwise left unset; it does not make the row non-empty.
                        if (value == null) {
                            if (nullAsEmpty) {
                                row.Set(index + firstValueIndex, (object) (""));
                            }
                            continue;
                        }

                        // An empty-string cell marks the row as non-empty and is kept as an empty
                        // string unless readasnull mode leaves its slot unset.
                        if ("".Equals(value)) {
                            isEmpty = false;
                            if (!emptyAsNull) {
                                row.Set(index + firstValueIndex, (object) (""));
                            }
                            continue;
                        }

                        string text = string.Concat(value);
                        isEmpty = false;
                        // Matching uses the cell's text form from string.Concat; a matched cell
                        // still marks the row non-empty.
                        if (ConnectionUtils.ContainsValue(nullValues, text)) {
                            if (nullAsEmpty) {
                                row.Set(index + firstValueIndex, (object) (""));
                            }
                        } else {
                            row.Set(index + firstValueIndex, (object) (text));
                        }
                    }

                    // With empty rows hidden, a row whose requested cells are all null is dropped
                    // and rowCount lowered, so it fills no page slot and does not count toward the
                    // limit.
                    if (isEmpty && !showEmptyRows) {
                        rowCount--;
                        continue;
                    }

                    // The offset counts down only over rows that are kept, so empty rows do not
                    // count toward it.
                    if (offset > 0) {
                        // With Header true and no OFFSET the offset is 1 here, so the first kept
                        // row is dropped and output starts with the next one.
                        offset--;
                        rowCount--;
                        continue;
                    }

                    // The row is added to the output first and WriteRow then emits it, both on the
                    // paging return below and on the normal path.
                    output.AddRow(row);

                    // Once the page is full before the limit, the token records the sheet, the last
                    // row emitted and the rows returned so far. The method returns without closing
                    // the reader, so the next page can continue from the same reader.
                    if (rowCount == pageSize && (limit == -1 || returned + rowCount < limit)) {
                        // With a limit of 5000 and pages of 2048, the first call returns 2048 rows
                        // and a token carrying 2048, the second reaches 4096 with a new token, and
                        // the third stops after 904 rows with no token. When the limit equals the
                        // page size, no token is made and the loop breaks below.
                        NextRowToken token = new NextRowToken(sheet, rowNumber, returned + rowCount);
                        context.SetValue("rows@next", token.ToToken());
                        context.WriteRow();
                        return;
                    }

                    context.WriteRow();
                    // A limit reached exactly on this row ends the read; the while test also stops
                    // before reading when earlier pages already used up the limit.
                    if (limit != -1 && returned + rowCount >= limit) {
                        break;
                    }
                }

                // The reader is closed only when rows run out or the limit ends the loop; the
                // paging return above leaves it open.
                reader.Close();
            } catch (Exception ex) {
                throw new AuthException("FastGet", ConnectionUtils.GetMessage(ex));
            }
        }
    }

    /// <summary>
    /// Paging token for FastGetCommand, holding the sheet, the row number of the last row emitted
    /// and the running total of rows returned across pages.
    /// </summary>
    internal sealed class NextRowToken {

        public readonly string SheetName;
        public readonly int RowNumber;
        public readonly int RowsReturned;

        public NextRowToken(string sheetName, int rowNumber, int rowsReturned) {
            this.SheetName = sheetName;
            RowNumber = rowNumber;
            RowsReturned = rowsReturned;
        }

        /// <summary>
        /// The token is "sheet,row,rows returned", for example "Sheet1,2049,2048".
        /// </summary>
        public string ToToken() {
            // Fields are joined with commas and no escaping; FastGetCommand reads back only the
            // part after the last comma.
            string format = "{0},{1},{2}";
            string[] args = new string[3];
            args[0] = this.SheetName;
            args[1] = string.Concat(RowNumber);
            args[2] = string.Concat(RowsReturned);
            return ConnectionUtils.Format(format, args);
        }
    }
    /// <summary>
    /// Describes a sheet's columns: scans a few rows for names, types and, when the reader's range
    /// is not valid, the data range, then writes one row per column, starting with a RowId key
    /// column.
    /// </summary>
    internal class FastGetHeaderCommand : ExcelCommandBase,
    ActionBase {

        public string GetCommandText() {
            return "";
        }

        /// <summary>
        /// 그리드 컬럼(sheet.cols) 데이타를 가져온다.
        /// </summary>
        /// <param name="context">The request context.</param>
        public void Execute(IRequestContext context) {
            // Same session lookup as the grid read, with failures tagged FastGetHeader.
            EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection) context.GetObject("connection");
            ExcelSession session = null;

            try {
                session = ExcelCommandBase.SessionCache.GetSession(connection.GetConnectionProperty("_userconnection"), context);
            } catch (Exception ex) {
                throw new AuthException("FastGetHeader", ConnectionUtils.GetMessage(ex));
            }

            bool header = ConnectionUtils.ToBoolean(connection.GetConnectionProperty("Header"), true);
            bool ignoreCalcError = ConnectionUtils.ToBoolean(connection.GetConnectionProperty("ignorecalcerror"), false);
            bool useSimpleNames = ConnectionUtils.ToBoolean(connection.GetConnectionProperty("UseSimpleNames"), false);
            string dimension = connection.GetConnectionProperty("Dimension");
            int scanDepth = 1;
            bool rowScan = false;
            bool noDetection = false;
            // The typedetectionscheme option picks how types are found: rowscan infers them from
            // scanned values, none reports every data column as type 16, and any other value takes
            // the reader's column descriptors.
            string scheme = ExcelCommandBase.GetOption(context, "typedetectionscheme", "NONE");
            string sheet;

            ExcelRowReader reader;
            if (ConnectionUtils.EqualsIgnoreCase(scheme, "rowscan")) {
                rowScan = true;
                // The scan depth counts data rows, so a header adds one more row to read:
                // rowScandepth 3 gives 4.
                scanDepth = ConnectionUtils.ToInt32(context.GetValue("rowScandepth"), 1);
                if (header) {
                    scanDepth++;
                }

            } else {
                if (ConnectionUtils.EqualsIgnoreCase(scheme, "none")) {
                    noDetection = true;
                }

            }

            ParamHelper.Require("sheet", context);
            sheet = context.GetValue("sheet");

            // 시트의 시작 row, col, end row와 기타 정보
            int firstColumn = -1;
            // -1 means the bound is not known yet; firstRow stays 0 unless the reader's range
            // supplies it.
            int lastColumn = -1;
            int startRow = -1;
            int firstRow = 0;
            bool detectRange = false;
            SheetLocator locator;

            try {
                ScanOptions scanOptions = new ScanOptions();
                scanOptions.Offset = 0;
                scanOptions.Options.ReadFormatted = false;
                scanOptions.Options.IgnoreCalcError = ignoreCalcError;
                scanOptions.Dimension = dimension;

                string resolvedSheet = session.ResolveSheetName(sheet);
                if (resolvedSheet != null) {
                    sheet = resolvedSheet;
                }

                // When the sheet text parses to a locator, its range fixes the first and last
                // column and the starting row.
                locator = SheetLocator.Parse(sheet);
                if (locator != null) {
                    firstColumn = locator.Range.FirstColumn;
                    lastColumn = locator.Range.LastColumn;
                    startRow = locator.Range.FirstRow;
                }

                reader = session.OpenScanReader(sheet, scanOptions);
                reader.Initialize();
                RangeDimension range = reader.GetRange();
                // The reader's range is used only when the locator gave no column bounds, and only
                // then does firstRow come from it.
                if (firstColumn == -1 && lastColumn == -1 && range != null) {
                    firstColumn = range.FirstColumn;
                    lastColumn = range.LastColumn;
                    firstRow = range.FirstRow;
                }

                // An invalid range is also detected from the scan; the depth then comes from the
                // connection's rowScandepth property rather than the request's, replacing any
                // rowscan depth.
                if (!ColumnHelper.IsValidRange(range)) {
                    detectRange = true;
                    scanDepth = ConnectionUtils.ToInt32(connection.GetConnectionProperty("rowScandepth"), 1);
                    if (header) {
                        scanDepth++;
                    }
                }

            } catch (Exception ex) {
                throw new AuthException("FastGetHeader", ConnectionUtils.GetMessage(ex));
            }

            try {
                int scanned = 0;
                int rowIdIndex = 0;
                ResultList<object[]> rows = new ResultList<object[]>();
                bool noRows = true;
                // Rows are collected until scanDepth of them at or below the start bounds are
                // kept; skipped rows do not count toward the depth.
                while (reader.Read()) {
                    noRows = false;
                    object[] values = reader.GetCurrentRow();
                    int rowNumber = (int) values[rowIdIndex];

                    if (firstRow > rowNumber) {
                        continue;
                    }

                    if (startRow != -1 && startRow > rowNumber) {
                        continue;
                    }

                    if (values != null) {
                        rows.Add(values);
                    }

                    scanned++;
                    if (scanned >= scanDepth) {
                        break;
                    }
                }

                // The detected range is stored on the session as range text for the sheet; its
                // columns are used only when no locator fixed them.
                if (detectRange) {
                    RangeDimension detected = DetectRange(rows);
                    session.SetDimension(sheet, ColumnHelper.ToRangeText(detected));
                    if (locator == null) {
                        firstColumn = detected.FirstColumn;
                        lastColumn = detected.LastColumn;
                    }
                }

                // A sheet with no rows but known columns gets one blank row, sized to the column
                // span plus two, so names and types still cover each column: columns 1 to 3 give 4
                // slots.
                if (noRows && lastColumn != -1) {
                    rows.Add(new object[lastColumn - firstColumn + 2]);
                }

                // Names cover at least the column span plus two, and more when the first row is
                // wider.
                string[] names = GetColumnNames(rows, header, lastColumn - firstColumn + 2, useSimpleNames);
                int[] types = this.GetColumnTypes(rows, reader.GetColumns(), header, rowScan, noDetection);
                string[] headerNames = new string[0];
                // A comma-separated headernames value overrides names; it is indexed by the same
                // column number used in the loop below.
                string headerNamesValue = context.GetValue("headernames");
                if (!ConnectionUtils.IsNullOrEmpty(headerNamesValue)) {
                    headerNames = ConnectionUtils.Split(headerNamesValue, ",");
                }

                // Without range detection, a known last column at or past the name count is an
                // error: lastColumn 5 with 5 names fails, since names reach only index 4.
                if (!detectRange && lastColumn != -1 && lastColumn >= names.Length) {
                    throw ErrorFactory.Create("ExcelException", "The selected range is out of the index.");
                }

                // Maps each lower-cased name seen so far to the suffix to use next; RowId is
                // registered first, so a sheet column named rowid comes out renamed.
                MessageDictionary<string, int> nameCounts = new MessageDictionary<string, int>();
                for (int column = 0; column < names.Length; column++) {
                    // A column with no type, or with type 0, is reported as 16, the code also used
                    // for mixed or unrecognized values.
                    int type = 0x10;
                    if (types != null && column < types.Length) {
                        type = types[column] == 0 ? 0x10 : types[column];
                    }

                    // Slot 0 becomes the RowId column, marked as key and read-only.
                    if (column == 0) {
                        context.SetValue("IsKey", "true");
                        context.SetValue("IsReadOnly", "true");
                        context.SetValue("Description", "The auto generated primary key of the table");
                        context.SetValue("DataTypeName", DataTypeNames.FromCode(type));
                        context.SetValue("InternalColumnName", "RowId");
                        context.SetValue("ColumnName", "RowId");
                        nameCounts.Put(ConnectionUtils.ToLowerKey("RowId"), 1);
                    } else {
                        // Data columns outside the known first and last bounds are skipped; a
                        // bound still at -1 does not limit.
                        if (!((firstColumn == -1 || firstColumn <= column) && (lastColumn == -1 || lastColumn >= column))) {
                            continue;
                        }

                        string internalName = ColumnHelper.ColumnName(column);
                        context.SetValue("InternalColumnName", internalName);
                        context.SetValue("IsKey", "false");
                        context.SetValue("IsReadOnly", "false");
                        context.SetValue("Description", "The column is auto generated and mapped to a column in the worksheet");
                        context.SetValue("DataTypeName", DataTypeNames.FromCode(type));
                        string columnName;
                        if (column < headerNames.Length) {
                            columnName = headerNames[column];
                        } else {

                            // An empty or missing header cell falls back to the internal column
                            // name.
                            columnName = ConnectionUtils.IsNullOrEmpty(names[column]) ? internalName : names[column];
                        }

                        // Duplicates, compared ignoring case, get a number suffix: three columns
                        // named Name come out as Name, Name1 and Name2.
                        string key = ConnectionUtils.ToLowerKey(columnName);
                        if (nameCounts.ContainsKey(key)) {
                            int count = nameCounts.Get(key);
                            columnName = string.Concat(columnName, count);
                            nameCounts.Put(key, count + 1);
                        } else {

                            nameCounts.Put(key, 1);
                        }

                        context.SetValue("ColumnName", columnName);
                    }

                    context.WriteRow();
                }

            } catch (Exception ex) {

                throw new AuthException("FastGetHeader", ConnectionUtils.GetMessage(ex));
            } finally {
                // Errors from closing are swallowed, so they cannot replace an exception already
                // leaving the try block.
                if (reader != null) {
                    try {
                        reader.Close();
                    } catch (Exception) {

                    }
                }
            }
        }

        /// <summary>
        /// 값이 어떤 타입인지 리턴한다.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>코드 형식.</returns>
        private int GetTypeCode(object value) {
            // Maps a cell value to a type code: null 0, double 8, int 11, DateTimeHelper 6, bool 3
            // and anything else 16. Code 0 means no evidence, which DetectColumnTypes ignores.
            int code;
            if (value == null) {
                code = 0;
            } else if (value is double) {
                code = 8;
            } else if (value is int) {
                code = 11;
            } else if (value is DateTimeHelper) {
                code = 6;
            } else if (value is bool) {
                code = 3;
            } else {
                code = 0x10;
            }

            return code;
        }

        /// <summary>
        /// 커스텀 컬럼명을 리턴한다.
        /// </summary>
        /// <param name="rows">The rows.</param>
        /// <param name="header">if set to <c>true</c> [is header].</param>
        /// <param name="minCount">The minimum column count.</param>
        /// <param name="useSimpleNames">if set to <c>true</c> [use simple names].</param>
        /// <returns>각컬럼 명.</returns>
        private string[] GetColumnNames(ResultList<object[]> rows, bool header, int minCount, bool useSimpleNames) {

            // Names come from the first row only when it is a header; otherwise every entry stays
            // null and the caller falls back to internal names.
            if (rows.Count() > 0) {
                object[] first = rows.Get(0);
                // Length is the larger of minCount and the first row's width: minCount 4 and a
                // 6-cell first row give 6 names.
                int count = minCount > first.Length ? minCount : first.Length;
                string[] names = new string[count];
                if (header) {
                    for (int index = 0; index < names.Length && index < first.Length; index++) {
                        if (useSimpleNames) {
                            names[index] = ConnectionUtils.ToSimpleName(ParamHelper.ToText(first[index]));
                        } else {

                            names[index] = ParamHelper.ToText(first[index]);
                        }
                    }

                }

                return names;
            } else {

                // With no rows, two null names are returned.
                return new string[2];
            }
        }

        /// <summary>
        /// 각 컬럼의 타입를 리턴한다.
        /// </summary>
        /// <param name="rows">The rows.</param>
        /// <param name="descriptors">The column descriptors.</param>
        /// <param name="header">if set to <c>true</c> [is header].</param>
        /// <param name="rowScan">if set to <c>true</c> [row].</param>
        /// <param name="allText">if set to <c>true</c> [string].</param>
        /// <returns>컬럼의 타입.</returns>
        private int[] GetColumnTypes(ResultList<object[]> rows, ColumnDescriptor[] descriptors, bool header, bool rowScan, bool allText) {
            // Types come from the scanned values in rowscan mode and from the reader's column
            // descriptors otherwise.
            int[] types = null;
            if (rowScan) {
                types = DetectColumnTypes(rows, header);
            } else {

                if (descriptors != null) {
                    types = new int[descriptors.Length];
                    for (int index = 0; index < descriptors.Length; index++) {
                        // In all-text mode every descriptor but index 0, the row-id slot, becomes
                        // 16.
                        if (allText && index != 0) {
                            types[index] = 0x10;
                        } else {

                            types[index] = descriptors[index].GetDataType();
                        }
                    }

                } else {

                    // Without descriptors a single type 11 is returned, which covers only the
                    // RowId slot; the other columns get 16 from the caller's default.
                    types = new int[] { 11 };
                }

            }

            return types;
        }

        /// <summary>
        /// 각컬럼의 데이타 타입를 리턴한다.
        /// 타입이 다를경우는 16(모두다 스트링으로)로 일단 리턴한다.
        /// </summary>
        /// <param name="rows">The rows.</param>
        /// <param name="header">if set to <c>true</c> [is header].</param>
        /// <returns>컬럼의 타입.</returns>
        private int[] DetectColumnTypes(ResultList<object[]> rows, bool header) {
            // Merges per-column codes over the scanned rows: the first non-null code sets a
            // column, and a later different code turns it to 16.
            int[] types = null;
            int width = 0;
            int count = rows.Count();
            // With a header the first row is left out; if no data rows remain, null is returned
            // and the caller uses 16 for each column.
            for (int rowIndex = header ? 1 : 0; rowIndex < count; rowIndex++) {
                object[] values = rows.Get(rowIndex);
                // The width is fixed by the first data row; cells past it in later rows are not
                // looked at.
                if (types == null) {
                    width = values.Length;
                    types = new int[width];
                }

                for (int column = 0; column < width; column++) {
                    int type = GetTypeCode(values[column]);

                    // Null cells are ignored: a column holding 1.5, null, 2.0 stays 8, while 1.5
                    // followed by text gives 16, and 16 stays once set.
                    if (type != 0) {
                        if (types[column] == 0) {
                            types[column] = type;
                        } else if (types[column] != type) {
                            types[column] = 0x10;
                        }
                    }
                }
            }

            return types;
        }

        /// <summary>
        /// 데이타가 시작하는 row와 end row를 리턴한다.
        /// </summary>
        /// <param name="rows">The rows.</param>
        /// <returns>시작 row와 end row.</returns>
        private RangeDimension DetectRange(ResultList<object[]> rows) {
            // The four values start at 1, 1, 1, 1 and are passed in this order to RangeDimension;
            // the caller reads FirstColumn and LastColumn back from the result.
            int[] bounds = new int[] { 1, 1, 1, 1 };
            bool leadingEmpty = true;
            for (int rowIndex = 0; rowIndex < rows.Count(); rowIndex++) {
                object[] values = rows.Get(rowIndex);
                for (int column = 0; column < values.Length; column++) {
                    if (values[column] != null) {
                        // Slot 0 keeps the smaller of itself and the non-null index plus one, and
                        // slot 1 keeps the larger of itself and the index: non-null cells at
                        // indexes 2 and 5 give slot 1 the value 5.
                        bounds[0] = bounds[0] <= column + 1 ? bounds[0] : column + 1;
                        bounds[1] = bounds[1] >= column ? bounds[1] : column;
                        leadingEmpty = false;
                    }
                }

                // Slot 2 grows by one for each row before the first row holding any non-null
                // value: two all-null rows before data give 3.
                if (leadingEmpty) {
                    bounds[2]++;
                }
            }

            bounds[3] = 0;
            return new RangeDimension(bounds[0], bounds[1], bounds[2], bounds[3]);
        }
    }
    /// <summary>
    /// Writes one row or a batch of rows of cell values into a sheet of the given file and reports
    /// the row id assigned.
    /// </summary>
    internal class FastInsertCommand : ExcelCommandBase,
    ActionBase {

        /// <summary>
        /// Set at the start of Execute and read by LoadValues, so LoadValues must not run before
        /// Execute has stored the request.
        /// </summary>
        private IRequestContext context;
        private int rowId;

        public string GetCommandText() {
            return "";
        }

        /// <summary>
        /// 값을 입력합니다
        /// </summary>
        /// <param name="request">The request context.</param>
        public void Execute(IRequestContext request) {
            ExcelWriter writer = null;
            context = request;
            try {
                ParamHelper.Require("sheet", context);
                string sheet = context.GetValue("sheet");
                // Everything from the first # or ! on is removed from the sheet name before
                // writing.
                sheet = TrimSheetName(sheet);

                ParamHelper.Require("file", context);
                writer = new ExcelWriter(context.GetValue("file"));
                bool batchInsert = ConnectionUtils.ToBoolean(context.GetValue("batchInsert"), false);
                if (batchInsert) {
                    int rowCount = context.GetValueCount("RowValueAttr");
                    this.LoadValues("dataType", this.dataTypes);
                    this.LoadValues("cell", cells);
                    writer.Prepare(sheet, cells, rowCount);
                    writer.Begin();
                    for (int index = 0; index < rowCount; index++) {
                        // Each RowValueAttr entry is used as an attribute name, and that
                        // attribute's values become this row's values.
                        this.LoadValues(context.GetValueAt("RowValueAttr", index), values);
                        // Batch rows are checked only against the data type count; a mismatch
                        // throws, and the catch below wraps it again.
                        if (values.Count() == this.dataTypes.Count()) {
                            writer.WriteRow(values, this.dataTypes);
                        } else {
                            throw new AuthException("FastInsert", "The cells and values must match.");
                        }

                        // The reported id is the writer's last row plus the batch position plus
                        // one: with GetLastRow at 10 the ids are 11, 12 and so on. RowId# is set
                        // for each row before the single WriteRow below.
                        this.rowId = writer.GetLastRow() + index + 1;
                        context.SetValue("RowId#", ConnectionUtils.IntToString(this.rowId));
                    }

                } else {

                    this.LoadValues("value", values);
                    this.LoadValues("dataType", this.dataTypes);
                    this.LoadValues("cell", cells);
                    writer.Prepare(sheet, cells, 1);
                    writer.Begin();
                    // A single row needs values, data types and cells of the same nonzero count.
                    if (values.Count() == this.dataTypes.Count() && cells.Count() != 0 && values.Count() == cells.Count()) {
                        writer.WriteRow(values, this.dataTypes);
                    } else {
                        throw new AuthException("FastInsert", "The cells and values must match.");
                    }

                    this.rowId = writer.GetLastRow() + 1;
                    context.SetValue("RowId", ConnectionUtils.IntToString(this.rowId));
                }

                // The workbook is saved before the result row is written, so a failed save
                // produces no result row.
                writer.Save();
                context.WriteRow();
            } catch (Exception ex) {

                // Every failure, the count checks above included, comes out as an AuthException
                // with the original as inner exception.
                throw new AuthException("FastInsert", ConnectionUtils.GetMessage(ex), ex);
            } finally {
                // The writer is closed even after a failure, and close errors are swallowed so the
                // first error is the one that surfaces.
                if (writer != null) {
                    try {
                        writer.Close();
                    } catch (Exception) {

                    }
                }
            }
        }

        /// <summary>
        /// 입력 또는 변환된 값을 Value Stack에 옮깁니다
        /// </summary>
        /// <param name="name">The attribute name.</param>
        /// <param name="target">The target list.</param>
        private void LoadValues(string name, ResultList<string> target) {
            // Clears the target and copies each value of the named attribute by position, with
            // DefaultIfEmpty given an empty string as fallback.
            int count = context.GetValueCount(name);
            target.Clear();
            for (int index = 0; index < count; index++) {
                target.Set(index, ConnectionUtils.DefaultIfEmpty(context.GetValueAt(name, index), ""));
            }

        }

        /// <summary>
        /// 시트명에서 # 또는 ! 이후를 잘라냅니다.
        /// </summary>
        /// <param name="sheet">The sheet.</param>
        /// <returns></returns>
        private string TrimSheetName(string sheet) {
            // The first # is looked for first, and ! only when there is no #: "Data!A1" gives
            // "Data", and "A!B#C" gives "A!B".
            int index = sheet.IndexOf("#");
            if (index == -1) {
                index = sheet.IndexOf("!");
            }

            if (index != -1) {
                sheet = StringUtils.Substring(sheet, 0, index);
            }

            return sheet;
        }
        /// <summary>
        /// The three lists live on the instance and are reused across calls; LoadValues clears each
        /// one before filling it.
        /// </summary>
        private ResultList<string> values = new ResultList<string>();
        private ResultList<string> dataTypes = new ResultList<string>();
        private ResultList<string> cells = new ResultList<string>();
    }
    /// <summary>
    /// Lists the sheets of a workbook file, one row per sheet with its hidden flag, and, on
    /// request, one row per defined name with its definition.
    /// </summary>
    internal class FastListSheetsCommand : ExcelCommandBase,
    ActionBase {

        private IRequestContext context;

        private object syncRoot = new object();

        public string GetCommandText() {
            return "";
        }

        /// <summary>
        /// 테이블 목록을 검색합니다.
        /// </summary>
        /// <param name="request">The request context.</param>
        public void Execute(IRequestContext request) {
            context = request;
            WorkbookReader reader = null;
            try {
                ParamHelper.Require("file", context);
                reader = new WorkbookReader(context.GetValue("file"), true);
                bool includeCustomNames = ConnectionUtils.ToBoolean(context.GetValue("includecustomnames"), false);
                SheetInfo[] sheets = reader.GetSheets();
                for (int index = 0; index < sheets.Length; index++) {
                    context.SetValue("sheet", sheets[index].Name);
                    context.SetValue("ishidden", ConnectionUtils.BoolToString(sheets[index].Hidden));
                    context.SetValue("TableType", "TABLE");
                    context.WriteRow();
                }

                // Defined names are listed only when includecustomnames is true; each name goes
                // out in the sheet column with its definition in value.
                if (includeCustomNames) {
                    MessageDictionary<string, string> definedNames = reader.GetDefinedNames();
                    ItemEnumerator keys = definedNames.GetKeys();
                    while (keys.MoveNext()) {
                        string name = (string) keys.Current();
                        context.SetValue("sheet", name);
                        context.SetValue("value", definedNames.Get(name));
                        context.SetValue("TableType", "TABLE");
                        context.WriteRow();
                    }

                }
            } catch (Exception ex) {
                throw new AuthException("FastListSheets", "List sheets is failed", ex);
            } finally {
                if (reader != null) {
                    reader.Close();
                }
            }
        }
    }
    /// <summary>
    /// Reads from a workbook either the cells named by map: parameters, gathered into one output
    /// row, or the sheet's rows page by page.
    /// </summary>
    internal class FastQueryCommand : ExcelCommandBase,
    ActionBase {

        public string GetCommandText() {
            return "";
        }

        /// <summary>
        /// 시트 또는 셀 범위의 데이타를 조회합니다.
        /// </summary>
        /// <param name="context">The request context.</param>
        public void Execute(IRequestContext context) {
            if (!ExcelCommandBase.IsSupportedVersion(context)) {
                throw ErrorFactory.Create("QueryException", "This Excel file version is not supported.");
            }

            string sheet = context.GetValue("sheet");
            if (ConnectionUtils.IsNullOrEmpty(sheet)) {
                throw ErrorFactory.Create("QueryException", "You must specify a sheet");
            }

            ExcelConnection2 connection = ExcelCommandBase.CreateConnection(context);
            WorkbookSession session = null;
            try {
                session = ReaderFactory.Open(connection, false, false);
                session.Load();
                RangeCursor range = ExcelCommandBase.OpenRange(session, sheet);

                // Any request parameter with the map: prefix switches the command to mapped-cell
                // reading instead of the sheet read.
                ObjectList mapped = GetMappedParameters(context);
                if (mapped.Count() > 0) {
                    this.ReadMappedCells(context, session, range, mapped);
                } else {

                    ReadSheet(context, range);
                }
            } finally {
                // A session shared under the connection's file key is left open; any other is
                // closed here, even after a failure.
                if (session != null && !ReaderFactory.IsShared(connection.FileKey)) {
                    session.Close();
                }
            }
        }

        /// <summary>
        /// 쿼리 파라메터 컬럼명만 취득합니다.
        /// </summary>
        /// <param name="context">The request context.</param>
        /// <returns>파라메터 컬럼명.</returns>
        private ObjectList GetMappedParameters(IRequestContext context) {
            ConnectionProperties input = context.GetInput();
            string[] names = input.GetNames("*");
            ObjectList mapped = new ObjectList();
            for (int index = 0; index < names.Length; index++) {
                // The prefix test is case-sensitive, so a parameter named MAP:x is not mapped.
                if (names[index].StartsWith("map:")) {
                    mapped.Add(names[index]);
                }
            }

            return mapped;
        }

        /// <summary>
        /// 셀을 대상으로 데이타를 수집한다.
        /// </summary>
        /// <param name="context">The request context.</param>
        /// <param name="session">The workbook session.</param>
        /// <param name="range">The range cursor.</param>
        /// <param name="mapped">The mapped parameters.</param>
        private void ReadMappedCells(IRequestContext context, WorkbookSession session, RangeCursor range, ObjectList mapped) {
            // Each mapped parameter's value is a cell address, and its name without the map:
            // prefix becomes the output column.
            for (int index = 0; index < mapped.Count(); index++) {
                string name = (string) mapped.Get(index);
                string address = context.GetValue(name);
                name = StringUtils.Substring(name, "map:".Length);
                if (ConnectionUtils.IsNullOrEmpty(address)) {
                    continue;
                }

                // An address without a colon may be a defined name; ResolveSheetName turns it into
                // the cell reference the name points to.
                if (address.IndexOf(":") < 0) {
                    address = this.ResolveSheetName(address, session);
                }

                // Each address is set on the shared range, its cursor taken, and the range reset
                // before the next address.
                range.SetRange(address);
                RowCursor cursor = range.GetCursor();
                range.Reset();
                if (!cursor.Bounds.IsEmpty()) {
                    int position = 0;
                    // Cells are read row by row, left to right, into consecutive positions:
                    // map:total set to B2:C3 gives total the values of B2, C2, B3 and C3 at
                    // positions 0 to 3.
                    for (int row = cursor.Bounds.FirstRow; row <= cursor.Bounds.LastRow; row++) {
                        cursor.SetRow(row);
                        for (int column = cursor.Bounds.FirstColumn; column <= cursor.Bounds.LastColumn; column++) {
                            cursor.SetColumn(column);
                            context.SetValueAt(name, cursor.ReadText(null), position);
                            position++;
                        }
                    }

                }
            }

            context.WriteRow();
        }

        /// <summary>
        /// 시트 전체 데이타를 수집한다.
        /// </summary>
        /// <param name="context">The request context.</param>
        /// <param name="range">The range cursor.</param>
        private void ReadSheet(IRequestContext context, RangeCursor range) {
            // Page size defaults to 100 rows and the limit to int.MaxValue; rows@next here is a
            // plain row number.
            int pageSize = ConnectionUtils.ToInt32(context.GetValue("count"), 100);

            int limit = ConnectionUtils.ToInt32(context.GetValue("limit"), int.MaxValue);

            int nextRow = ConnectionUtils.ToInt32(context.GetValue("rows@next"), -1);

            string criteria = context.GetValue("criteria");
            string orderBy = context.GetValue("orderby");
            bool showEmptyRows = ConnectionUtils.ToBoolean(context.GetValue("ShowEmptyRows"), false);

            // A criteria or orderby value needs SupportEnhancedSQL, and then the limit is lifted
            // so every row is read.
            if (!(ConnectionUtils.IsNullOrEmpty(criteria) && ConnectionUtils.IsNullOrEmpty(orderBy))) {
                bool enhancedSql = ConnectionUtils.ToBoolean(context.GetValue("SupportEnhancedSQL"), false);
                if (!enhancedSql) {
                    throw ErrorFactory.Create("QueryException", "Enable SupportEnhancedSQL to support queries.");
                }

                limit = int.MaxValue;
            }

            string[] columns, columnTypes;
            // Columns and types come from the sheet's header when internalcolumns is absent,
            // otherwise from the semicolon lists internalcolumns and columntypes, matched by
            // position.
            if (ConnectionUtils.IsNullOrEmpty(context.GetValue("internalcolumns"))) {
                ResultList<HeaderColumn> headerColumns = ExcelCommandBase.GetHeaderColumns(context, range.GetSheetName());
                int count = headerColumns.Count();
                columns = new string[count];
                columnTypes = new string[count];

                for (int index = 0; index < headerColumns.Count(); index++) {
                    columns[index] = headerColumns.Get(index).InternalName;
                    columnTypes[index] = headerColumns.Get(index).DataType;
                }

            } else {

                columns = ConnectionUtils.Split(context.GetValue("internalcolumns"), ";");
                columnTypes = ConnectionUtils.Split(context.GetValue("columntypes"), ";");
            }

            // rtfColumns is indexed like columns; a null entry means plain typed text for that
            // column.
            string[] rtfColumns = ExcelCommandBase.GetRtfColumnMap(columns, context.GetValue("rtfcolumns"), context.GetValue("rtfmappingcolumns"));

            range.Reset();
            RowCursor cursor = range.GetCursor();

            int pageRows = 0;

            int totalRows = 0;

            // On a follow-up page, the rows between the range start and the token row count toward
            // the limit: a range starting at row 2 and a token of 102 give 100.
            if (nextRow > 0) {
                totalRows += nextRow - cursor.Bounds.FirstRow;
                cursor.SetRow(nextRow);
            }

            // currentRow is the row whose cell values are being gathered into the context; it
            // trails the cursor once the cursor moves on to a new row.
            int currentRow = cursor.GetRow();

            bool rowEmpty = true;
            do {
                // A row change means the gathered row is complete; it is handled before the new
                // row's first cell is set, so WriteRow sees only the finished row's values.
                if (currentRow != cursor.GetRow()) {
                    // A full page or a reached limit ends the read here, leaving the new row
                    // unread.
                    if (!(pageRows != pageSize && totalRows < limit)) {
                        break;
                    }

                    if (rowEmpty) {
                        // With empty rows shown, the empty row and any rows the cursor jumped over
                        // are written with only a rowid, until the cursor's row, a full page or
                        // the limit is reached: an empty row 5 with the cursor now at 8 writes
                        // rowids for 5, 6 and 7.
                        if (currentRow < cursor.GetRow() && showEmptyRows) {
                            while (true) {
                                context.SetValue("rowid", string.Concat(ExcelCommandBase.ToRowId(currentRow)));
                                context.WriteRow();

                                currentRow++;
                                pageRows++;
                                totalRows++;
                                if (currentRow == cursor.GetRow()) {
                                    break;
                                }

                                if (!(pageRows != pageSize && totalRows < limit)) {
                                    break;
                                }
                            }
                        } else {

                            currentRow = cursor.GetRow();
                        }

                    } else {

                        // A row with data is counted and written with its rowid; its cell values
                        // were set while it was read.
                        rowEmpty = true;
                        pageRows++;
                        totalRows++;
                        context.SetValue("rowid", string.Concat(ExcelCommandBase.ToRowId(currentRow)));
                        currentRow = cursor.GetRow();
                        // When this row fills the page and the limit is not yet reached, the next
                        // row number goes out as rows@next and nextrow: pages of 100 starting at
                        // row 2 give 102 after row 101.
                        if (pageRows == pageSize && limit > totalRows) {
                            context.SetValue("rows@next", string.Concat(cursor.GetRow()));
                            context.SetValue("nextrow", string.Concat(cursor.GetRow()));
                        }

                        context.WriteRow();
                    }

                }

                // The column index is relative to the range's first column, so it lines up with
                // columns, columnTypes and rtfColumns.
                int column = cursor.GetColumn() - cursor.Bounds.FirstColumn;
                string text;
                if (rtfColumns[column] == null) {
                    text = cursor.ReadText(columnTypes[column]);
                } else {

                    // When the RTF map names this same column, its raw current text is used; when
                    // it names another column, the raw text goes there and this column gets typed
                    // text.
                    if (ConnectionUtils.EqualsIgnoreCase(rtfColumns[column], columns[column])) {
                        text = cursor.ReadCurrentText();
                    } else {

                        context.SetValue(rtfColumns[column], cursor.ReadCurrentText());
                        text = cursor.ReadText(columnTypes[column]);
                    }

                }

                if (rowEmpty) {
                    rowEmpty = ConnectionUtils.IsNullOrEmpty(text);
                }

                context.SetValue(columns[column], text);
            } while (cursor.MoveNext());

            // The last row is written after the loop, since no later row change triggers it; with
            // the base MoveNext the cursor ends past the last row, so the row test passes. An
            // empty last row is not written, even with empty rows shown.
            if (!rowEmpty && currentRow != cursor.GetRow() && pageRows < pageSize && totalRows < limit) {
                pageRows++;
                totalRows++;
                context.SetValue("rowid", string.Concat(ExcelCommandBase.ToRowId(currentRow)));
                if (pageRows == pageSize && limit > totalRows) {
                    context.SetValue("rows@next", string.Concat(cursor.GetRow()));
                    context.SetValue("nextrow", string.Concat(cursor.GetRow()));
                }

                context.WriteRow();
            }
        }

        /// <summary>
        /// For a defined name whose definition has a ! after its first character, returns the cell
        /// part with $ signs removed: Sheet1!$B$2 gives B2. Any other name is returned unchanged.
        /// </summary>
        protected string ResolveSheetName(string name, WorkbookSession session) {
            int index = -1;
            string definedName = session.GetDefinedName(name);
            if (!ConnectionUtils.IsNullOrEmpty(definedName)) {
                index = definedName.IndexOf("!");
                if (index > 0) {
                    return ConnectionUtils.Replace(StringUtils.Substring(definedName, index + 1), "$", "");
                }

            }

            return name;
        }
    }
    /// <summary>
    /// Lists a sheet's columns from its header: a RowId key column first, then each header column
    /// with a name made unique against RowId and against the others.
    /// </summary>
    internal class FastColumnsCommand : ExcelCommandBase,
    ActionBase {

        public string GetCommandText() {
            return "";
        }

        /// <summary>
        /// 엑셀 파일의 헤더를 조회한다.
        /// </summary>
        /// <param name="context">The request context.</param>
        public void Execute(IRequestContext context) {
            if (!ExcelCommandBase.IsSupportedVersion(context)) {
                throw ErrorFactory.Create("GetHeaderException", "This Excel file version is not supported.");
            }

            string sheet = context.GetValue("sheet");
            if (ConnectionUtils.IsNullOrEmpty(sheet)) {
                throw ErrorFactory.Create("GetHeaderException", "You must specify a sheet");
            }

            ResultList<HeaderColumn> headerColumns = ExcelCommandBase.GetHeaderColumns(context, sheet);
            string[] names = new string[headerColumns.Count()];
            string[] internalNames = new string[headerColumns.Count()];
            string[] types = new string[headerColumns.Count()];
            string[] headerNames = new string[0];
            string headerNamesValue = context.GetValue("headernames");
            if (!ConnectionUtils.IsNullOrEmpty(headerNamesValue)) {
                headerNames = ConnectionUtils.Split(headerNamesValue, ",");
            }

            for (int index = 0; index < headerColumns.Count(); index++) {
                HeaderColumn column = headerColumns.Get(index);
                // headernames overrides by position, with entry 0 for the first sheet column; an
                // empty name then falls back to the internal name.
                if (index < headerNames.Length) {
                    names[index] = headerNames[index];
                } else {

                    names[index] = column.HeaderName;
                }

                internalNames[index] = column.InternalName;
                if (ConnectionUtils.IsNullOrEmpty(names[index])) {
                    names[index] = internalNames[index];
                }

                types[index] = column.DataType;
            }

            // RowId is put in front before MakeUniqueNames so header names are checked against it
            // too, and the names are then copied back without it.
            string[] allNames = new string[names.Length + 1];

            allNames[0] = "RowId";
            ArrayHelper.Copy(names, 0, allNames, 1, names.Length);
            allNames = ExcelCommandBase.MakeUniqueNames(allNames);
            ArrayHelper.Copy(allNames, 1, names, 0, names.Length);
            context.SetValue("ColumnName", "RowId");
            context.SetValue("InternalColumnName", "RowId");
            context.SetValue("DataTypeName", "int");
            context.SetValue("IsKey", "true");
            context.SetValue("IsReadOnly", "true");
            context.SetValue("Description", "The auto generated primary key of the table");
            context.WriteRow();

            for (int index = 0; index < names.Length; index++) {
                context.SetValue("ColumnName", names[index]);
                context.SetValue("InternalColumnName", internalNames[index]);
                context.SetValue("DataTypeName", types[index]);
                context.SetValue("IsKey", "false");
                context.SetValue("IsReadOnly", "false");
                context.SetValue("Description", "The column is auto generated and mapped to a column in the worksheet");
                context.WriteRow();
            }

        }
    }
    /// <summary>
    /// Abstract row-major cursor over a rectangular range; Bounds holds the range, and row and
    /// column hold the current cell, both -1 before the first move.
    /// </summary>
    internal abstract class RowCursor : BaseCursor {
        public abstract string ReadText(string dataType);
        public abstract string ReadCurrentText();
        public abstract string ReadValue();
        public abstract void SetCellPosition(int row, int column);
        public abstract void SetRange(int row, int column);
        public abstract void MoveCursor(int row, int column);
        public abstract void ShiftCursor(int row, int column);
        public abstract bool HasCell();
        /// <summary>
        /// From the unset position MoveNext first jumps to the top-left cell and then advances, so
        /// its first call lands on the second cell; ReadSheet reads a cell before each call.
        /// </summary>
        public virtual bool MoveNext() {
            if (row == -1 && column == -1) {
                row = Bounds.FirstRow;
                column = Bounds.FirstColumn;
            }

            // At the last column it wraps to the first column of the next row: with rows 1 to 2
            // and columns 1 to 3, (1,3) goes to (2,1) and (2,3) to (3,1), and the result is what
            // Bounds.Contains says of the new cell.
            if (column >= Bounds.LastColumn) {
                column = Bounds.FirstColumn;
                row++;
            } else {

                column++;
            }

            return Bounds.Contains(row, column);
        }
        public virtual int GetRow() {
            return row;
        }
        public virtual int GetColumn() {
            return column;
        }
        public virtual void SetRow(int value) {
            row = value;
        }
        public virtual void SetColumn(int value) {
            column = value;
        }
        /// <summary>
        /// Each Note method grows the bounds to take in the cursor's current cell.
        /// </summary>
        public virtual void NoteNumericCell(string value) {
            ExpandBounds();
        }
        public virtual void NoteTextCell(string value) {
            ExpandBounds();
        }

        public virtual void NoteDateCell(string value) {
            ExpandBounds();
        }

        public virtual void NoteBooleanCell(string value) {
            ExpandBounds();
        }

        /// <summary>
        /// Only LastRow and LastColumn grow; the first row and the first column are never moved.
        /// </summary>
        private void ExpandBounds() {
            if (Bounds.LastRow < row) {
                Bounds.LastRow = row;
            }

            if (Bounds.LastColumn < column) {
                Bounds.LastColumn = column;
            }

        }

        /// <summary>
        /// Public and mutable: ReadSheet and ReadMappedCells read the range from it, and
        /// ExpandBounds widens it.
        /// </summary>
        public SheetBounds Bounds = new SheetBounds();
        private int row = -1;
        private int column = -1;
    }
}
