/*
 * Builds the request properties that Excel sheet operations run with, and holds the commands and
 * helpers that send those requests. A command sets ExecutionContext and then calls Initialize.
 * Initialize reads the connection and parser from that context, resolves the workbook from
 * ExcelFile or URI (downloading remote files to a temporary .xlsx cached in the context), and
 * copies connection settings, header layout and SQL criteria into a ConnectionProperties. With
 * BufferChanges on, it also opens the file once per connection and keeps the handle in a
 * connection property for later commands. ExcelOperationSelector picks one of three operation
 * factories from the file settings, the layout settings and any rich-text formula columns.
 * ExcelDialect turns "name!RTF" identifiers into SqlFormulaColumn objects, which the selector's
 * detector then finds.
 */
using System;
using System.IO;
using System.Threading;
using EvdeFen.Sql;

namespace ConnectorMetadata
{

	/// <summary>
	/// Shared state for the Excel commands. Every field except the statics is filled by Initialize,
	/// so a subclass must assign ExecutionContext before calling it.
	/// </summary>
	internal class ExcelOperationBase
	{
		/// <summary>
		/// Stays null until a command's Execute assigns it; Initialize reads the "connection" and
		/// "query" objects from it.
		/// </summary>
		protected internal IRequestContext ExecutionContext = null;
		protected internal ConnectionAdapter Connection = null;
		/// <summary>
		/// Recreated on each Initialize; it renders the statement's table name, criteria, order by
		/// and limit into request values.
		/// </summary>
		protected internal ProviderBaseSettings SqlWriter;
		/// <summary>
		/// May be null; Initialize checks for a parser and a statement before building criteria,
		/// order by and limit.
		/// </summary>
		protected internal SqlParser QueryParser;
		/// <summary>
		/// Built in Initialize from the same connection and parser that this class holds.
		/// </summary>
		protected internal ExcelOperationSelector OperationSelector;

        /// <summary>
        /// Compares each sheet name with tableName through ConnectionUtils.EqualsIgnoreCase. Any failure while
        /// listing the tables is rethrown as an AuthException, so callers never see the raw
        /// exception type.
        /// </summary>
        public static bool TableExists(ConnectionAdapter connection, string tableName)
        {
            try
            {
                // All three filter arguments are null, and the loop below does its own
                // case-insensitive name match.
                TableInfo[] tables = connection.GetTables(null, null, null);
                // A null table array gives false rather than an error.
                if (tables != null)
                {
                    for (int i = 0; i < tables.Length; i++)
                    {
                        if (ConnectionUtils.EqualsIgnoreCase(tables[i].GetTableName(), tableName))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new AuthException("TableExistException", "", ex);
            }
            return false;
        }

        /// <summary>
        /// Writes one operation's settings into properties. Later steps can overwrite earlier keys,
        /// as with RowScanDepth, so their order matters. It throws when no file is resolved, when a
        /// URI is classified Unknown, or when TypeDetectionScheme is not one of the known values.
        /// </summary>
        protected internal void Initialize(ConnectionProperties properties)
        {
            SqlWriter = new ProviderBaseSettings();
            // Both objects come from the context, which is why ExecutionContext has to be set
            // before this method runs.
            this.Connection = (ConnectionAdapter)ExecutionContext.GetObject("connection");
            QueryParser = (SqlParser)ExecutionContext.GetObject("query");
            OperationSelector = new ExcelOperationSelector(this.Connection, QueryParser);
            // ExcelFile takes priority: when it is set, the URI property is never read.
            string file = this.Connection.GetConnectionProperty("ExcelFile");
            if (!ConnectionUtils.IsNullOrEmpty(file))
            {
                this.Connection.Log(DH.bck, "ReadingLocalFile");
                properties.SetValue("file", file);
            }
            else
            {
                if (!ConnectionUtils.IsNullOrEmpty(this.Connection.GetConnectionProperty("URI")))
                {
                    file = this.Connection.GetConnectionProperty("URI");
                    // Classify decides how the file is reached: Unknown rejects the value, File
                    // reads it from disk, and any other region downloads it first.
                    CloudRegion region = UriClassifier.Classify(file, this.Connection);
                    if (region != CloudRegion.Unknown)
                    {
                        // The URI itself is kept under "URI", even when "file" later becomes the
                        // path of a downloaded temporary copy.
                        properties.SetValue("URI", file);
                        if (region != CloudRegion.File)
                        {
                            file = DownloadRemoteFile(properties);
                        }
                        else
                        {
                            if (file.Contains("://"))
                            {
                                // For a local value that contains "://", the first seven
                                // characters are cut off before the rest is used as the path.
                                file = StringUtils.Substring(file, 7);
                            }
                            this.Connection.Log(DH.bck, "ReadingLocalFile");
                        }
                        properties.SetValue("file", file);
                    }
                    else
                    {
                        throw ErrorFactory.Create("ExecuteOperationException", ConnectionUtils.Format("The value \"{0}\" is not supported in the URI.", new string[]
						{
							file
						}), new object[0]);
                    }
                }
            }
            // This is reached with an empty file when neither ExcelFile nor URI is set.
            if (ConnectionUtils.IsNullOrEmpty(file))
            {
                throw ErrorFactory.Create("ExecuteOperationException", "You must specify an Excel file: Set the URI property to an .xlsx file.", new object[0]);
            }
            // The settings from here on are copied only when they are set, so an unset one leaves
            // its key absent from properties.
            string allowFormula = this.Connection.GetConnectionProperty("AllowFormula");
            if (!ConnectionUtils.IsNullOrEmpty(allowFormula))
            {
                properties.SetValue("AllowFormula", allowFormula);
            }
            string crossSheetReferences = this.Connection.GetConnectionProperty("HasCrossSheetReferences");
            if (!ConnectionUtils.IsNullOrEmpty(crossSheetReferences))
            {
                properties.SetValue("HasCrossSheetReferences", crossSheetReferences);
            }
            string logFile = this.Connection.GetConnectionProperty("LogFile");
            if (!ConnectionUtils.IsNullOrEmpty(logFile))
            {
                properties.SetValue("LogFile", logFile);
            }
            // ReadOnly defaults to false and is written only when true.
            bool readOnly = ConnectionUtils.ToBoolean(this.Connection.GetConnectionProperty("ReadOnly"), false);
            if (readOnly)
            {
                properties.SetValue("ReadOnly", "true");
            }
            // BufferChanges defaults to true and is inverted into CloseFile: buffering keeps the
            // file open (CloseFile "false") and also enables the handle logic at the end of this
            // method.
            bool bufferChanges = ConnectionUtils.ToBoolean(this.Connection.GetConnectionProperty("BufferChanges"), true);
            if (bufferChanges)
            {
                properties.SetValue("CloseFile", "false");
            }
            else
            {
                properties.SetValue("CloseFile", "true");
            }
            string userConnection = this.Connection.GetConnectionProperty("_userconnection");
            if (!ConnectionUtils.IsNullOrEmpty(userConnection))
            {
                properties.SetValue("ConnectionId", userConnection);
            }
            // PageSize is sent under the key "Count".
            string pageSize = this.Connection.GetConnectionProperty("PageSize");
            if (!ConnectionUtils.IsNullOrEmpty(pageSize))
            {
                properties.SetValue("Count", pageSize);
            }
            string tempDb = this.Connection.GetConnectionProperty("TempDb");
            if (!ConnectionUtils.IsNullOrEmpty(tempDb))
            {
                properties.SetValue("TempDb", tempDb);
            }
            string emptyValueReadMode = this.Connection.GetConnectionProperty("EmptyValueReadMode");
            if (!ConnectionUtils.IsNullOrEmpty(emptyValueReadMode))
            {
                properties.SetValue("EmptyValueReadMode", emptyValueReadMode);
            }
            string nullValueReadMode = this.Connection.GetConnectionProperty("NullValueReadMode");
            if (!ConnectionUtils.IsNullOrEmpty(nullValueReadMode))
            {
                properties.SetValue("NullValueReadMode", nullValueReadMode);
            }
            // ShowEmptyRows is written under a lower-case key, and only when it is true.
            bool showEmptyRows = ConnectionUtils.ToBoolean(this.Connection.GetConnectionProperty("ShowEmptyRows"), false);
            if (showEmptyRows)
            {
                properties.SetValue("showemptyrows", "true");
            }
            string nullValues = this.Connection.GetConnectionProperty("NullValues");
            if (!ConnectionUtils.IsNullOrEmpty(nullValues))
            {
                properties.SetValue("nullvalues", nullValues);
            }
            string defineTables = this.Connection.GetConnectionProperty("DefineTables");
            // Maps each lower-cased alias to its range. A later entry with the same alias goes
            // through Put as well. The index passed to SetValueAt is the entry's position in the list, so
            // it can skip numbers when an entry is malformed.
            MessageDictionary<string, string> definedTables = new MessageDictionary<string, string>();
            if (!ConnectionUtils.IsNullOrEmpty(defineTables))
            {
                // Example: DefineTables "Sales=Sheet1!A1:D10, Bad" gives entry 0 with alias
                // "sales" and value "Sheet1#A1:D10". Entry 1 has no "=", fails the length check
                // and writes nothing.
                string[] definitions = ConnectionUtils.SplitTrimmed(defineTables, true, ",", true);
                for (int index = 0; index < definitions.Length; index++)
                {
                    string[] parts = ConnectionUtils.SplitTrimmed(definitions[index], false, "=", true);
                    if (parts.Length == 2 && !ConnectionUtils.IsNullOrEmpty(parts[0]) && !ConnectionUtils.IsNullOrEmpty(parts[1]))
                    {
                        // Each '!' in the range becomes '#', so "Sheet1!A1:D10" is stored as
                        // "Sheet1#A1:D10".
                        parts[1] = ConnectionUtils.Replace(parts[1], "!", "#");
                        // The alias is lower-cased, and the sheet lookup below lower-cases the
                        // table name too, so matching ignores case.
                        string name = parts[0].ToLower();
                        definedTables.Put(name, parts[1]);
                        properties.SetValueAt("DefineTableName", name, index);
                        properties.SetValueAt("DefineTableValue", parts[1], index);
                    }
                }
            }
            // The request's "Table" value takes priority over "TableName".
            string sheet = ExecutionContext.GetValue("Table");
            if (ConnectionUtils.IsNullOrEmpty(sheet))
            {
                sheet = ExecutionContext.GetValue("TableName");
            }
            if (!ConnectionUtils.IsNullOrEmpty(sheet))
            {
                string name = sheet.ToLower();
                // A table name that matches an alias is replaced by its range; for example "SALES"
                // becomes "Sheet1#A1:D10". Any other name is sent as the sheet in its original
                // casing.
                if (definedTables.ContainsKey(name))
                {
                    sheet = definedTables.Get(name);
                }
                properties.SetValue("sheet", sheet);
            }
            string supportEnhancedSql = this.Connection.GetConnectionProperty("SupportEnhancedSQL");
            if (!ConnectionUtils.IsNullOrEmpty(supportEnhancedSql))
            {
                properties.SetValue("SupportEnhancedSQL", supportEnhancedSql);
            }
            string detectionScheme = this.Connection.GetConnectionProperty("TypeDetectionScheme");
            // 0 is the fallback given to ToInt32 when RowScanDepth is read.
            int rowScanDepth = ConnectionUtils.ToInt32(this.Connection.GetConnectionProperty("RowScanDepth"), 0);
            // The scheme is compared lower-cased. Empty or "none" gives RowScanDepth "0",
            // "rowscan" gives the parsed depth, "columnformat" gives "-1", and any other value
            // throws. Example: "RowScan" with RowScanDepth "50" sends "50".
            if (!ConnectionUtils.IsNullOrEmpty(detectionScheme) && !detectionScheme.ToLower().Equals("none"))
            {
                if (detectionScheme.ToLower().Equals("rowscan"))
                {
                    properties.SetValue("RowScanDepth", string.Concat(rowScanDepth));
                }
                else
                {
                    if (detectionScheme.ToLower().Equals("columnformat"))
                    {
                        properties.SetValue("RowScanDepth", "-1");
                    }
                    else
                    {
                        throw new AuthException("Excel Exception", "Unknown TypeDetectionScheme [" + detectionScheme + "]");
                    }
                }
            }
            else
            {
                properties.SetValue("RowScanDepth", "0");
            }
            string emptyTextMode = this.Connection.GetConnectionProperty("EmptyTextMode");
            if (!ConnectionUtils.IsNullOrEmpty(emptyTextMode))
            {
                properties.SetValue("EmptyTextMode", emptyTextMode);
            }
            // Unlike most settings here, Recalculate and IgnoreCalcError always get a value:
            // "true" and "false" when they are unset.
            string recalculate = this.Connection.GetConnectionProperty("Recalculate");
            if (!ConnectionUtils.IsNullOrEmpty(recalculate))
            {
                properties.SetValue("Recalculate", recalculate);
            }
            else
            {
                properties.SetValue("Recalculate", "true");
            }
            string ignoreCalcError = this.Connection.GetConnectionProperty("IgnoreCalcError");
            if (!ConnectionUtils.IsNullOrEmpty(ignoreCalcError))
            {
                properties.SetValue("IgnoreCalcError", ignoreCalcError);
            }
            else
            {
                properties.SetValue("IgnoreCalcError", "false");
            }
            string formulaExtension = this.Connection.GetConnectionProperty("FormulaExtension");
            if (!ConnectionUtils.IsNullOrEmpty(formulaExtension))
            {
                properties.SetValue("FormulaExtension", formulaExtension);
            }
            // The raw scheme value is also forwarded, next to the RowScanDepth that was derived
            // from it above.
            string typeDetectionScheme = this.Connection.GetConnectionProperty("TypeDetectionScheme");
            if (!ConnectionUtils.IsNullOrEmpty(typeDetectionScheme))
            {
                properties.SetValue("TypeDetectionScheme", typeDetectionScheme);
            }
            // This block only runs for "rowscan" with RowScanDepth empty, so the reader uses its
            // own default depth; the -1 or 0 set by the TypeDetectionScheme block above is kept.
            string rowScanDepthValue = this.Connection.GetConnectionProperty("RowScanDepth");
            if (ConnectionUtils.IsNullOrEmpty(rowScanDepthValue) && ConnectionUtils.EqualsIgnoreCase(detectionScheme, "rowscan"))
            {
                properties.SetValue("RowScanDepth", rowScanDepthValue);
            }
            // Header and Orientation each take a single value or a comma list of name=value pairs.
            // When unset they default to "false" and "vertical".
            string header = this.Connection.GetConnectionProperty("Header");
            if (ConnectionUtils.IsNullOrEmpty(header))
            {
                header = "false";
            }
            string orientation = this.Connection.GetConnectionProperty("Orientation");
            if (ConnectionUtils.IsNullOrEmpty(orientation))
            {
                orientation = "vertical";
            }
            // Example: Header "true, Sheet2=false" gives "true" under DefaultKey and "false" under
            // ToSettingKey("Sheet2").
            MessageDictionary<string, string> headerSettings = this.ParseKeyValueList(header);
            MessageDictionary<string, string> orientationSettings = this.ParseKeyValueList(orientation);
            // keys is the ordered union of both settings' keys, header keys first, with duplicates
            // left out after ToSettingKey.
            ItemList<string> keys = new ItemList<string>();
            ItemEnumerator enumerator = headerSettings.GetKeys();
            while (enumerator.MoveNext())
            {
                string key = (string)enumerator.Current();
                keys.Add(ConnectionUtils.ToSettingKey(key));
            }
            enumerator = orientationSettings.GetKeys();
            while (enumerator.MoveNext())
            {
                string key = (string)enumerator.Current();
                if (!keys.Contains(ConnectionUtils.ToSettingKey(key)))
                {
                    keys.Add(ConnectionUtils.ToSettingKey(key));
                }
            }
            // Each key resolves to a location and is appended as "escapedKey=location&", so even
            // the last pair ends with '&'. Example: with the defaults "false" and "vertical" there
            // is one key, resolving to "None".
            DelimitedBuilder headerLocation = new DelimitedBuilder();
            for (int index = 0; index < keys.GetCount(); index++)
            {
                string key = keys.ItemAt(index);
                string location = this.ResolveHeaderLocation(key, headerSettings, orientationSettings);
                headerLocation.Append(ConnectionUtils.EscapeDataString(key)).Append("=");
                headerLocation.Append(location);
                headerLocation.Append("&");
            }
            properties.SetValue("headerlocation", headerLocation.ToString());
            // If there is a Condition, turn it into a filter 
            if (QueryParser != null && QueryParser.GetStatement() != null)
            {
                // The table's columns are fetched so that the criteria can be written against the
                // table's schema, using the catalog and schema named in the statement.
                string tableName = SqlWriter.GetTableName(QueryParser.GetStatement());
                SqlTable table = QueryParser.GetStatement().GetTable();
                string catalog = table.GetCatalog();
                string schema = table.GetSchema();
                // Any failure while fetching the columns or building the criteria is ignored, and
                // the request then carries no "criteria" key.
                try
                {
                    TableSchema tableSchema = new TableSchema(ColumnHelper.GetColumns((IDataConnection)this.Connection, catalog, schema, tableName));
                    string criteria = SqlWriter.GetCriteria(QueryParser.GetStatement(), tableSchema, true);
                    if (!ConnectionUtils.IsNullOrEmpty(criteria))
                    {
                        properties.SetValue("criteria", criteria);
                    }
                }
                catch (Exception exc)
                {
                }

                // Order by and limit are still built when the criteria step failed.
                string orderBy = SqlWriter.GetOrderBy(QueryParser.GetStatement(), true);
                if (!ConnectionUtils.IsNullOrEmpty(orderBy))
                {
                    properties.SetValue("OrderBy", orderBy);
                }
                string limit = SqlWriter.GetLimit(QueryParser.GetStatement());
                if (!ConnectionUtils.IsNullOrEmpty(limit))
                {
                    properties.SetValue("limit", limit);
                }
            }
            // With buffering on, the file is opened once per connection. The first Initialize runs
            // OpenFileOperation and stores the handle in _excelFileHandle, and later calls send
            // that stored handle instead of opening again.
            if (bufferChanges)
            {
                // Set the handle for this table 'connection'
                string handle = this.Connection.GetConnectionProperty("_excelFileHandle");
                if (ConnectionUtils.IsNullOrEmpty(handle))
                {
                    ExcelFileHandleResult handleResult = new ExcelFileHandleResult();
                    ((IRequestExecutor)this.ExecutionContext).RunOperation(new OpenFileOperation(), properties, handleResult);
                    // FileHandle starts as "", so an open response without a "handle" value is
                    // reported here as a failed open.
                    if (ConnectionUtils.IsNullOrEmpty(handleResult.FileHandle))
                    {
                        throw ErrorFactory.Create("ExcelException", "The open operation failed.", new object[0]);
                    }
                    properties.SetValue("handle", handleResult.FileHandle);
                    try
                    {
                        // Saving the handle on the connection is what lets later commands skip the
                        // open. A failure to save it is reported as the same open failure.
                        this.Connection.SetConnectionProperty("_excelFileHandle", handleResult.FileHandle);
                    }
                    catch (Exception ex)
                    {
                        throw ErrorFactory.Create("ExcelException", "The open operation failed.", new object[]
						{
							ex
						});
                    }
                }
                else
                {
                    properties.SetValue("handle", handle);
                }
            }
        }

        /// <summary>
        /// When the ExcelFile setting object is a Stream, this closes both the stream registered
        /// under its key and the source itself, holding StreamLock throughout. Errors from Close
        /// are ignored so that cleanup carries on.
        /// </summary>
        protected internal void ReleaseFileStream()
        {
            object source = this.Connection.GetSettingObject("ExcelFile");
            if (source is Stream)
            {
                // The registry key is the decimal text of the source stream's hash code.
                string key = string.Concat(source.GetHashCode());
                bool lockTaken = false;
                object lockObject = null;
                try
                {
                    // This Monitor.Enter overload sets lockTaken, so the finally block exits only
                    // a lock that was actually taken.
                    Monitor.Enter(lockObject = ExcelOperationBase.StreamLock, ref lockTaken);
                    if (ExcelOperationBase.OpenStreams.ContainsKey(key))
                    {
                        Stream stream = (Stream)ExcelOperationBase.OpenStreams.Get(key);
                        try
                        {
                            stream.Close();
                        }
                        catch (Exception exc)
                        {
                        }

                        // The entry is removed after closing, so a later call with the same key
                        // finds nothing left to close.
                        ExcelOperationBase.OpenStreams.Remove(key);
                    }
                    try
                    {
                        ((Stream)source).Close();
                    }
                    catch (Exception exc)
                    {
                    }

                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(lockObject);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the header and orientation for the key, falling back to the DefaultKey value
        /// and then to "". Header true gives "Top" for vertical or empty orientation and "Left"
        /// otherwise; header false gives "None" or "NoneVertical". Example: header "false" with
        /// orientation "horizontal" gives "NoneVertical".
        /// </summary>
        private string ResolveHeaderLocation(string key, MessageDictionary<string, string> headerSettings, MessageDictionary<string, string> orientationSettings)
        {
            string header;
            if (headerSettings.ContainsKey(key))
            {
                header = headerSettings.Get(key);
            }
            else
            {
                header = (headerSettings.ContainsKey(ExcelOperationBase.DefaultKey) ? headerSettings.Get(ExcelOperationBase.DefaultKey) : "");
            }
            string orientation;
            if (orientationSettings.ContainsKey(key))
            {
                orientation = orientationSettings.Get(key);
            }
            else
            {
                orientation = (orientationSettings.ContainsKey(ExcelOperationBase.DefaultKey) ? orientationSettings.Get(ExcelOperationBase.DefaultKey) : "");
            }
            string location;
            // ToBoolean is given a default of true, so an empty header value here means a header row
            // exists. Initialize still defaults an unset Header property to "false".
            if (ConnectionUtils.ToBoolean(header, true))
            {
                // Any orientation other than "vertical" (ignoring case) counts as horizontal.
                if (ConnectionUtils.IsNullOrEmpty(orientation) || ConnectionUtils.EqualsIgnoreCase(orientation, "vertical"))
                {
                    location = "Top";
                }
                else
                {
                    location = "Left";
                }
            }
            else
            {
                if (ConnectionUtils.IsNullOrEmpty(orientation) || ConnectionUtils.EqualsIgnoreCase(orientation, "vertical"))
                {
                    location = "None";
                }
                else
                {
                    location = "NoneVertical";
                }
            }
            return location;
        }

        /// <summary>
        /// Splits the value on ',' and then each entry on '='. A bare value goes under DefaultKey,
        /// a name=value pair goes under ToSettingKey(name), and entries that split into three or
        /// more parts are dropped. Empty input gives an empty dictionary.
        /// </summary>
        private MessageDictionary<string, string> ParseKeyValueList(string value)
        {
            MessageDictionary<string, string> result = new MessageDictionary<string, string>();
            if (ConnectionUtils.IsNullOrEmpty(value))
            {
                return result;
            }
            string[] entries = ConnectionUtils.SplitTrimmed(value, true, ',', true, true);
            // A null split result is treated the same as empty input.
            if (entries == null)
            {
                return result;
            }
            for (int i = 0; i < entries.Length; i++)
            {
                string[] pair = ConnectionUtils.SplitTrimmed(entries[i], true, '=', true, true);
                if (pair == null)
                {
                    continue;
                }
                if (pair.Length == 1)
                {
                    result.Put(ExcelOperationBase.DefaultKey, pair[0]);
                }
                else
                {
                    if (pair.Length == 2)
                    {
                        result.Put(ConnectionUtils.ToSettingKey(pair[0]), pair[1]);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Downloads the URI at most once per request context. The temporary path is cached under
        /// "TemporaryExcelFile", and a call that finds it there returns it without downloading.
        /// </summary>
        private string DownloadRemoteFile(ConnectionProperties properties)
        {
            string text = null;
            try
            {
                text = (string)ContextObjects.Get(this.ExecutionContext, "TemporaryExcelFile");
                if (ConnectionUtils.IsNullOrEmpty(text))
                {
                    // The download request starts from a copy of the request input, then takes the
                    // values already built in properties, the connection settings and basic
                    // authorization.
                    ConnectionProperties downloadProperties = this.ExecutionContext.CopyInput();
                    ConnectionUtils.CopyValues(properties, downloadProperties, false);
                    ColumnHelper.AddConnectionSettings(downloadProperties, (IDataConnection)this.Connection);
                    DownloadSignIn.AddBasicAuthorization(this.ExecutionContext, downloadProperties, this.Connection);
                    DownloadRequest request = new DownloadRequest(this.ExecutionContext, downloadProperties);
                    // Each download goes to a new .xlsx file, named with a value from
                    // ConnectionUtils.NewUniqueName inside the folder from ConnectionUtils.GetTempFolder. The select
                    // command deletes it when it finishes.
                    text = ConnectionUtils.CombinePath(ConnectionUtils.GetTempFolder(), ConnectionUtils.NewUniqueName() + ".xlsx");
                    request.SetTarget(new DownloadTarget(text, false));
                    FileDownload transfer = DownloadFactory.GetInstance().CreateTransfer(request);
                    transfer.ApplySettings(new TransferSettings(request.GetTimeout(), request.GetProxy()));
                    transfer.Download();
                    // The path is cached only after Download returns, so a failed download leaves
                    // nothing cached.
                    ContextObjects.Set(this.ExecutionContext, "TemporaryExcelFile", text);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one while reading the cache, is rewrapped with the inner
                // exception's message.
                throw ErrorFactory.Create("ExecuteOperationException", "Downloading the excel file failed. Error: {0}", new object[]
				{
					ConnectionUtils.GetMessage(ex)
				});
            }
            return text;
        }

		public static string RowIdColumn = "RowId";
		/// <summary>
		/// Key for values given without a name in Header or Orientation; ResolveHeaderLocation
		/// falls back to it when a key has no value of its own.
		/// </summary>
		private static string DefaultKey = "default_property_key_name";
		/// <summary>
		/// Static, so it is shared by every command instance, with access guarded by StreamLock;
		/// keys are the hash-code text of source streams.
		/// </summary>
		private static PathList OpenStreams = new PathList();
		private static object StreamLock = new object();
	}

    /// <summary>
    /// Takes the OpenFileOperation response. Initialize treats a null or empty FileHandle as a
    /// failed open.
    /// </summary>
    internal sealed class ExcelFileHandleResult : IConnectionAware
    {
        public string FileHandle = "";
        public void ApplyResponse(ConnectionProperties response)
        {
            this.FileHandle = response.GetValue("handle");
        }
    }

    /// <summary>
    /// Chosen when a file source is set and none of the horizontal or formula conditions apply.
    /// </summary>
    internal sealed class ExcelDefaultOperationFactory : ResultInfo
    {
        public ActionBase CreateSelectOperation()
        {
            return new FastGetCommand();
        }

        public ActionBase CreateInsertOperation()
        {
            return new FastGetHeaderCommand();
        }

        public ActionBase CreateUpdateOperation()
        {
            return new AppendRowOperation();
        }
    }

    /// <summary>
    /// Chosen for a "Horizontal" orientation, an Orientation or Header containing a comma, or a
    /// statement with a formula column.
    /// </summary>
    internal sealed class ExcelHorizontalOperationFactory : ResultInfo
    {
        public ActionBase CreateSelectOperation()
        {
            return new FastQueryCommand();
        }

        public ActionBase CreateInsertOperation()
        {
            return new FastColumnsCommand();
        }

        public ActionBase CreateUpdateOperation()
        {
            return new AppendRowOperation();
        }
    }
    /// <summary>
    /// Sets succeeded to true when the response's "success" value equals "TRUE", ignoring case.
    /// </summary>
    internal sealed class ExcelSuccessResult : IConnectionAware
    {
        public void ApplyResponse(ConnectionProperties response)
        {
            string success = response.GetValue("success");
            this.succeeded = ConnectionUtils.EqualsIgnoreCase("TRUE", success);
        }
        private bool succeeded = false;
    }

    /// <summary>
    /// Chosen when neither ExcelFile nor URI is set.
    /// </summary>
    internal sealed class ExcelLinkedOperationFactory : ResultInfo
    {
        public ActionBase CreateSelectOperation()
        {
            return new FastGetCommand();
        }

        public ActionBase CreateInsertOperation()
        {
            return new NoFileOperation();
        }

        public ActionBase CreateUpdateOperation()
        {
            return new AppendRowOperation();
        }
    }

    /// <summary>
    /// Picks an operation factory from the connection settings and the parsed statement.
    /// </summary>
    internal sealed class ExcelOperationSelector
    {
        internal static class FormulaColumnDetector
        {
            /// <summary>
            /// Returns true at the first column that is an SqlFormulaColumn or whose name ends with
            /// "!RTF"; the name check is case-sensitive. ExcelDialect.ReadTerm produces the
            /// formula-column form, for example from "Notes!RTF".
            /// </summary>
            public static bool HasFormulaColumn(SqlCollection<SqlColumn> columns)
            {
                bool result = false;
                SqlCollectionEnum<SqlColumn> enumerator = columns.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        SqlColumn current = enumerator.Current;
                        if (current is SqlFormulaColumn)
                        {
                            result = true;
                            break;
                        }
                        string text = current.GetColumnName();
                        if (text.EndsWith(ExcelOperationSelector.FormulaColumnDetector.RichTextSuffix))
                        {
                            result = true;
                            break;
                        }
                    }
                }
                finally
                {
                    // The enumerator is disposed even when reading a column throws.
                    if (enumerator != null)
                    {
                        ((IDisposable)enumerator).Dispose();
                    }
                }
                return result;
            }

            private static string RichTextSuffix = "!RTF";
        }

        private readonly IDataConnection connection;
        private readonly SqlParser parser;

        public ExcelOperationSelector(IDataConnection connection, SqlParser parser)
        {
            this.connection = connection;
            this.parser = parser;
        }

        /// <summary>
        /// Checks run in order and the first match wins: no file source gives the linked factory;
        /// an Orientation of "Horizontal" or one containing ',' gives horizontal; a Header
        /// containing ',' gives horizontal; a formula column gives horizontal; otherwise the
        /// default factory. Example: Orientation "vertical,Sheet2=horizontal" selects horizontal
        /// because of its comma.
        /// </summary>
        public ResultInfo CreateOperationFactory()
        {
            string text = this.connection.GetConnectionProperty("ExcelFile");
            string text2 = this.connection.GetConnectionProperty("URI");
            if (ConnectionUtils.IsNullOrEmpty(text) && ConnectionUtils.IsNullOrEmpty(text2))
            {
                return new ExcelLinkedOperationFactory();
            }
            string connectionProperty = this.connection.GetConnectionProperty("Orientation");
            if (ConnectionUtils.EqualsIgnoreCase("Horizontal", connectionProperty) || (connectionProperty != null && connectionProperty.IndexOf(",") != -1))
            {
                return new ExcelHorizontalOperationFactory();
            }
            string connectionProperty2 = this.connection.GetConnectionProperty("Header");
            if (connectionProperty2 != null && connectionProperty2.IndexOf(",") != -1)
            {
                return new ExcelHorizontalOperationFactory();
            }
            if (this.parser != null)
            {
                SqlCollection<SqlColumn> columns = this.parser.GetStatement().GetColumns();
                if (ExcelOperationSelector.FormulaColumnDetector.HasFormulaColumn(columns))
                {
                    return new ExcelHorizontalOperationFactory();
                }
            }
            return new ExcelDefaultOperationFactory();
        }
    }
    /// <summary>
    /// Handles CREATE. With a parsed CREATE TABLE it adds a worksheet; without one it passes the
    /// raw request input to CreateFileOperation.
    /// </summary>
    internal class ExcelCreateTableCommand : ExcelOperationBase, ActionBase
    {
        public string GetLabel()
        {
            return "";
        }
        public void Execute(IRequestContext context)
        {
            // The context must be assigned before Initialize, which reads the connection and
            // parser from it.
            this.ExecutionContext = context;
            ConnectionProperties properties = RecordFactory.Create();
            this.Initialize(properties);
            if (this.QueryParser.GetCreateTable() == null)
            {
                this.CreateFromContext(context);
            }
            else
            {
                this.CreateWorksheet(properties, this.QueryParser.GetCreateTable());
            }
            // AutoReopenFile defaults to true. The file is then closed with the same properties,
            // which carry the buffered handle when one was set.
            if (this.Connection.GetBoolProperty("AutoReopenFile", true))
            {
                ((IRequestExecutor)context).RunOperation(new CloseFileOperation(), properties, new ExcelSuccessResult());
            }
        }
        private void CreateFromContext(IRequestContext context)
        {
            ((IRequestExecutor)context).RunOperationAsOwnRows(new CreateFileOperation(), context.GetInput());
        }
        /// <summary>
        /// Rejects an empty sheet name. If the sheet exists, it returns quietly under IF NOT EXISTS
        /// and throws otherwise. It then sends the file, the sheet, comma-joined column names and
        /// their formats, with overwrite "true".
        /// </summary>
        private void CreateWorksheet(ConnectionProperties properties, SqlCreateTableStatement statement)
        {
            ConnectionProperties request = RecordFactory.Create();
            string tableName = statement.GetTableName();
            if (ConnectionUtils.IsNullOrEmpty(tableName))
            {
                throw ErrorFactory.Create("CreateWorksheetException", "Sheet is invalid: {0}", new object[]
				{
					tableName
				});
            }
            if (ExcelOperationBase.TableExists(this.Connection, tableName))
            {
                if (statement.GetCreateIfNotExists())
                {
                    return;
                }
                if (!statement.GetCreateIfNotExists())
                {
                    throw ErrorFactory.Create("CreateWorksheetException", "The \"{0}\" sheet already exists.", new object[]
					{
						tableName
					});
                }
            }
            request.SetValue("file", properties.GetValue("file"));
            request.SetValue("sheet", tableName);
            // Example: columns (Id INTEGER, Born DATE, Name VARCHAR) give columnnames
            // "Id,Born,Name" and columnformats "#.######,m/d/yyyy h:mm,@".
            DelimitedBuilder columnNames = new DelimitedBuilder();
            DelimitedBuilder columnFormats = new DelimitedBuilder();
            foreach (SqlColumnDefinition current in statement.GetColumnDefinitions())
            {
                // The separator goes before every column except the first, which keeps names and
                // formats aligned by position.
                if (columnNames.GetLength() != 0)
                {
                    columnNames.Append(",");
                    columnFormats.Append(",");
                }
                columnNames.Append(current.ColumnName);
                columnFormats.Append(this.GetColumnFormat(current.DataType));
            }
            request.SetValue("columnnames", columnNames.ToString());
            request.SetValue("columnformats", columnFormats.ToString());
            request.SetValue("overwrite", "true");
            ((IRequestExecutor)this.ExecutionContext).RunOperationAsOwnRows(new CreateFileOperation(), request);
        }
        /// <summary>
        /// Types are compared ignoring case. Numeric types get a numeric format, date and time
        /// types get a date-time format, and any other type gets "@", Excel's text format.
        /// </summary>
        private string GetColumnFormat(string dataType)
        {
            string result;
            if (ConnectionUtils.EqualsIgnoreCase(dataType, "INTEGER") || ConnectionUtils.EqualsIgnoreCase(dataType, "SMALLINT") || ConnectionUtils.EqualsIgnoreCase(dataType, "BIGINT") || ConnectionUtils.EqualsIgnoreCase(dataType, "BIT") || ConnectionUtils.EqualsIgnoreCase(dataType, "DECIMAL") || ConnectionUtils.EqualsIgnoreCase(dataType, "DOUBLE") || ConnectionUtils.EqualsIgnoreCase(dataType, "FLOAT"))
            {
                result = "#.######";
            }
            else
            {
                if (ConnectionUtils.EqualsIgnoreCase(dataType, "TIMESTAMP") || ConnectionUtils.EqualsIgnoreCase(dataType, "DATE") || ConnectionUtils.EqualsIgnoreCase(dataType, "TIME"))
                {
                    result = "m/d/yyyy h:mm";
                }
                else
                {
                    result = "@";
                }
            }
            return result;
        }
    }
    /// <summary>
    /// Handles DROP. After Initialize and a name check, it drops the sheet only when TableExists
    /// finds it, and throws otherwise.
    /// </summary>
    internal class ExcelDropTableCommand : ExcelOperationBase, ActionBase
    {
        public string GetLabel()
        {
            return "";
        }
        public void Execute(IRequestContext context)
        {
            SqlParser sqlParser = (SqlParser)context.GetObject("query");
            ConnectionAdapter ec = (ConnectionAdapter)context.GetObject("connection");
            SqlDropStatement drop = sqlParser.GetDrop();
            this.ExecutionContext = context;
            ConnectionProperties properties = RecordFactory.Create();
            this.Initialize(properties);
            string tableName = drop.GetTableName();
            if (ConnectionUtils.IsNullOrEmpty(tableName))
            {
                throw ErrorFactory.Create("DropWorksheetException", "Sheet is invalid: {0}", new object[]
				{
					tableName
				});
            }
            // TableExists matches the name ignoring case, but the sheet value sent is the name
            // exactly as written in the statement.
            if (ExcelOperationBase.TableExists(ec, tableName))
            {
                ConnectionProperties request = RecordFactory.Create();
                request.SetValue("file", properties.GetValue("file"));
                request.SetValue("sheet", tableName);
                request.SetValue("overwrite", "true");
                ((IRequestExecutor)context).RunOperationAsOwnRows(new DropSheetOperation(), request);
                // As with CREATE, the file is closed afterwards unless AutoReopenFile is false.
                if (ec.GetBoolProperty("AutoReopenFile", true))
                {
                    ((IRequestExecutor)context).RunOperation(new CloseFileOperation(), properties, new ExcelSuccessResult());
                }
                return;
            }
            throw ErrorFactory.Create("DropWorksheetException", "The \"{0}\" sheet does not exist", new object[]
			{
				tableName
			});
        }
    }

    internal class ExcelDialect : Dialect
    {
        /// <summary>
        /// Reads an identifier such as "Notes!RTF" as a rich-text formula over column "Notes". The
        /// "RTF" suffix is matched through ConnectionUtils.EqualsIgnoreCase. Any other "!" suffix gives null,
        /// leaving the token to normal parsing.
        /// </summary>
        public override SqlExpression ReadTerm(SqlTokenizer s)
        {
            SqlToken token = s.LookaheadToken2();
            if (token.Kind == TokenKind.Identifier && token.Value.Contains("!"))
            {
                // The token is consumed only when the "!" suffix is "RTF". Any other token is
                // left in place for the normal parser.
                string text = token.Value;
                // The name is split at the first '!'. "Notes!RTF" gives column "Notes" and suffix
                // "RTF", while "A!B!RTF" gives the suffix "B!RTF", which does not match.
                int num = text.IndexOf('!');
                string text2 = StringUtils.Substring(text, 0, num);
                string text3 = StringUtils.Substring(text, num + 1);
                if (ConnectionUtils.EqualsIgnoreCase(text3, "RTF"))
                {
                    s.NextToken();
                    SqlCollection<SqlExpression> sqlCollection = new SqlCollection<SqlExpression>();
                    sqlCollection.Add(new SqlGeneralColumn(text2));
                    // The formula keeps the suffix as written for its name, with the column as its
                    // single argument.
                    return new SqlFormulaColumn(text3, text2, sqlCollection);
                }
            }
            return null;
        }
    }
}
