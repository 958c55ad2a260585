/*
 * Turns JSON text into table rows. Initialize converts the caller's column and row paths into the
 * internal "/json/..." form and builds a JsonTokenReader with this object as its event target;
 * ParseContent or ParseChunk then feed text to that reader. ProcessToken, AppendValue and
 * CloseToken keep three path strings (PathBuilder with numeric indexes, NamePathBuilder with
 * "[i]", and IndexPathBuilder for wildcard rows) plus stacks of where each level began, and they
 * start collecting once the name path reaches a row path. Values go by column index into
 * CurrentRow, or into AttributeRow inside a nested row path, through SetValue and PutValue, and
 * CloseRow moves finished rows into Rows. FlushRow/EmitRows or TakeResults then resolve column
 * names to indexes and build ConnectionSettings rows from Context, handing them to Consumer or
 * returning them. Exceptions raised inside the token callbacks are kept in PendingError and
 * rethrown at the next public entry.
 */
using System;

namespace ProviderMetadata {
	internal class JsonMarkupParser : IJsonEvents, IJsonHandler {
		public static string XmlFormat = "xml";
		public static string JsonFormat = "json";
		/// <summary>
		/// Codes compared with outputMode while capturing raw content: OutputXml sends captured
		/// paths to a TableWriter, OutputJson sends them to a JsonXPathBuilder.
		/// </summary>
		private static int OutputXml = 0;
		private static int OutputJson = 1;
		public static string PushEachEntry = "pusheachentry";
		public static string PushAsDelimited = "pushasdelimited";
		public static string PushWithIndex = "pushwithindex";
		/// <summary>
		/// Codes for repeatMode. RepeatEachEntry stores an array's text when the array's "]" closes
		/// and clears shared values per array entry; RepeatWithIndex adds pathSeparator plus the
		/// entry's index to the column name, e.g. "tags_1", "tags_2"; RepeatDelimited is the
		/// default.
		/// </summary>
		private static int RepeatDelimited = 0;
		private static int RepeatEachEntry = 1;
		private static int RepeatWithIndex = 2;
		/// <summary>
		/// BuildRows picks the first of these greater than twice the entry count as the dictionary
		/// capacity: 10 entries give 20, so 23. Above 200 entries no entry is larger and twice the
		/// count is used as is.
		/// </summary>
		internal static int[] PrimeSizes = new int[] {11, 23, 31, 43, 61, 83, 101, 127, 149, 163, 181, 211, 233, 251, 271, 293, 313, 347, 373, 401};
		/// <summary>
		/// Converted path to column name. GetColumnIndexes looks a name up in columnPaths, then
		/// namePathColumns, rawColumnPaths, delimitedPaths, and finally autoColumnNames; the first
		/// hit wins.
		/// </summary>
		private ArgumentDictionary columnPaths;
		private ArgumentDictionary namePathColumns;
		private ArgumentDictionary delimitedPaths;
		private ArgumentDictionary rawColumnPaths;
		protected internal string BasePath;
		protected internal string RowPath;
		protected internal string RepeatPath;
		private TableWriter tableWriter;
		private JsonXPathBuilder xpathBuilder;
		protected internal ExecutionHandle Context;
		internal JsonTokenReader Reader;
		protected internal JsonConsumer Consumer;
		/// <summary>
		/// Set by the token callbacks instead of throwing; once set, those callbacks return at once
		/// and ThrowPendingError raises it on the next ParseContent, ParseChunk, FlushRow or
		/// TakeResults.
		/// </summary>
		protected internal System.Exception PendingError;
		private string contentType = null;
		private string charset = "utf-8";
		private int repeatMode = RepeatDelimited;
		/// <summary>
		/// Values of mapped columns met outside any row, filled by ResolveColumn. ApplySharedValues
		/// adds every one of them to every row, so a value above the repeating element ends up in
		/// each row.
		/// </summary>
		private ConnectionProperties<string, CachedList<string>> sharedValues = new ConnectionProperties<string, CachedList<string>> ();
		private NodeAttributes rowPathSet = new NodeAttributes ();
		private NodeAttributes nestedRowPaths = new NodeAttributes ();
		private NodeAttributes wildcardRowPaths = new NodeAttributes ();
		private string separator = ",";
		private int outputMode = OutputJson;
		private bool compactOutput = true;
		private bool flattened = false;
		private bool useAutoColumns = true;
		protected internal bool UsePathNames = true;
		private char pathSeparator = '_';
		private string namePrefix = null;
		private bool ignoreIndexes = false;
		private bool trackEmptyObjects = false;
		private bool padArrays = false;
		private bool collectArrayNames = false;
		private bool trackElementOrder = true;
		private bool writeRepeatName = false;
		private string repeatElementNameKey = "json:repeatElementName";
		/// <summary>
		/// -1 switches this off. Otherwise, when rowDepth equals rawDepth + 1, the current name
		/// path is registered as a raw column and its whole content is captured as one value.
		/// </summary>
		private int rawDepth = -1;
		/// <summary>
		/// -1 switches this off. With a limit, limitLevel marks the array being limited and
		/// CloseToken drops values once the count read at that level reaches arrayLimit.
		/// </summary>
		private int arrayLimit = -1;
		private bool lowerCaseNames = true;
		private int batchSize = -1;
		private bool keepBrackets = false;
		private bool addBaseRows = true;
		private bool keepFirstValue = false;
		private bool rawStrings = false;
		/// <summary>
		/// Column name to position in row lists. PutValue hands out positions in first-seen order,
		/// so a row built before a name appeared can be shorter than the count of names.
		/// </summary>
		protected internal ArgumentDictionary IndexByName = new ArgumentDictionary ();
		/// <summary>
		/// Rows holds finished rows; PendingRows holds nested rows waiting to be merged with their
		/// base row; CurrentRow collects the row being read; AttributeRow collects the nested row
		/// being read.
		/// </summary>
		protected internal ColumnItem Rows = new ColumnItem ();
		protected internal ColumnItem PendingRows = new ColumnItem ();
		protected internal ColumnItem CurrentRow = new ColumnItem ();
		protected internal ColumnItem AttributeRow = new ColumnItem ();
		protected internal SqlTextBuilder valueBuilder = new SqlTextBuilder ();
		/// <summary>
		/// True while no value text is waiting; AppendValue clears it when it takes text, and a
		/// null value, a stored value or a close sets it again.
		/// </summary>
		protected internal bool ValueReady = true;
		protected internal SqlTextBuilder PathBuilder = new SqlTextBuilder (1024);
		protected internal SqlTextBuilder NamePathBuilder = new SqlTextBuilder (1024);
		protected internal SqlTextBuilder IndexPathBuilder = new SqlTextBuilder (1024);
		/// <summary>
		/// For each depth, the length each builder had before that depth's segment went on;
		/// PopLevel cuts the builders back to these. They start at 64 levels and GrowStacks doubles
		/// them.
		/// </summary>
		protected internal int[] PathStarts = new int[64];
		protected internal int[] NameStarts = new int[64];
		protected internal int[] IndexStarts = new int[64];
		/// <summary>
		/// -1 means no segment has been pushed; ProcessToken increments it for each pushed level
		/// and PopLevel decrements it.
		/// </summary>
		private int depth = -1;
		private ArgumentDictionary ignoredPaths = new ArgumentDictionary ();
		private string currentContainerPath = "";
		protected internal bool IsCollecting = false;
		protected internal bool InRow = false;
		internal ConnectionProperties<string, SqlTextBuilder> ScalarValues = new ConnectionProperties<string, SqlTextBuilder> ();
		internal ConnectionProperties<string, SqlTextBuilder> ArrayValues = new ConnectionProperties<string, SqlTextBuilder> ();
		internal ConnectionProperties<string, SqlTextBuilder> ObjectValues = new ConnectionProperties<string, SqlTextBuilder> ();
		private bool capturingRaw = false;
		private int rawStartLevel = 0;
		/// <summary>
		/// State from the previous close, used to spot the same name closing again at the same
		/// level or a close right after an array ends. "~" and -1 are start values distinct from
		/// the bracket tokens, the empty string and real levels.
		/// </summary>
		private string lastContainer = "~";
		private string lastToken = "~";
		private int lastLevel = -1;
		private int lastIndex = -1;
		/// <summary>
		/// Array positions below firstIndex push no path level in ProcessToken, and ConvertPath
		/// drops "[0]" only while firstIndex is not 0.
		/// </summary>
		private int firstIndex = 1;
		private ConnectionProperties<string, bool> arrayNames = new ConnectionProperties<string, bool> ();
		private ArgumentDictionary autoColumnNames = null;
		private int rowDepth = -1;
		private string repeatElementName = "";
		private int limitLevel = -1;
		private bool hasNestedRows = false;
		private bool hasWildcardRows = false;
		private bool hasColumnPaths = false;
		private bool hasNamePaths = false;
		private bool hasRawPaths = false;
		private bool hasDelimitedPaths = false;
		private bool sharedValuesApplied = false;
		private ArgumentDictionary columnIndexes = new ArgumentDictionary ();
		/// <summary>
		/// When set, it receives PathBuilder for every opening token and PathBuilder with the value
		/// text for every close.
		/// </summary>
		private PathSink pathSink = null;
		private SqlTextBuilder pathBuffer = new SqlTextBuilder (1024);
		private SqlTextBuilder segmentBuffer = new SqlTextBuilder (1024);
		internal ExpressionList<ConnectionSettings> ResultRows = null;
		internal SqlTextBuilder indexSuffix = new SqlTextBuilder ();
		/// <summary>
		/// Column positions that received a null in the current row. A later value for such a
		/// position turns the slot into the two-entry list [null, value]; pendingIndex is true
		/// while the list is non-empty.
		/// </summary>
		internal CachedList<int> OpenIndexes = new CachedList<int> ();
		internal bool pendingIndex = false;
		internal SqlTextBuilder rowPathBuilder = new SqlTextBuilder ();

		/// <summary>
		/// Context is required because every output row is created through it in EmitRows and
		/// TakeResults.
		/// </summary>
		public JsonMarkupParser(ExecutionHandle context) {
			if (context == null) {
				throw new DataAccessException ("JsonBase", "The context must be specified for JsonBase to create items.");
			}
			Context = context;
		}

		/// <summary>
		/// One row path, no column map and auto columns on, so every value under the row path
		/// becomes a column named after its path.
		/// </summary>
		public void WriteValue(string content, string rowPath) {
			this.WriteEntry (content, null, rowPath, true);
		}

		public void WriteEntry(string content, ArgumentDictionary columns, string rowPath, bool autoColumns) {
			ExpressionList<string> rowPaths = new ExpressionList<string> ();
			rowPaths.Add (rowPath);
			this.WriteEntries (content, columns, rowPaths, autoColumns);
		}

		/// <summary>
		/// Initialize must run first because it creates Reader; FlushRow after parsing adds
		/// anything left in CurrentRow and emits all rows.
		/// </summary>
		public void WriteEntries(string content, ArgumentDictionary columns, ExpressionList<string> rowPaths, bool autoColumns) {
			Initialize (columns, rowPaths, autoColumns);
			ParseContent (content);
			FlushRow ();
		}

		/// <summary>
		/// Builds a new reader per call and passes it Name=Value strings. With auto columns on,
		/// autoColumnNames is created empty here; GetColumnIndexes and CloseToken read it only
		/// while useAutoColumns is true. Column paths are lowercased only when the output is
		/// flattened and lowerCaseNames is set.
		/// </summary>
		public void Initialize(ArgumentDictionary columns, ExpressionList<string> rowPaths, bool autoColumns) {
			Reader = new JsonTokenReader ((IJsonEvents)this);
			Reader.b (false);
			Reader.U ("CacheContent=False");
			Reader.U ("TrackNameStackIndexes=True");
			Reader.U ("FireEndElementBeforeStackUpdate=True");
			Reader.U ("Charset=" + charset);
			useAutoColumns = autoColumns;
			if (autoColumns) {
				autoColumnNames = new ArgumentDictionary ();
			}
			columnPaths = BuildRows (columns, true, (ArgumentDictionary)null, flattened && lowerCaseNames);
			// With no row paths the document root "/json" is the only row path, so the whole
			// document becomes one row.
			if (rowPaths.Tr () == 0) {
				rowPathSet.Add ((object)"/json");
			} else {
				ListEnumerator<string> enumerator = rowPaths.F ();
				try {
					while (enumerator.MoveNext ()) {
						string path = this.NormalizePath (enumerator.Current);
						if (path.EndsWith ("/*")) {
							wildcardRowPaths.Add ((object)path);
						} else {
							rowPathSet.Add ((object)path);
						}
					}
				} finally {
					if (enumerator != null) {
						((System.IDisposable)enumerator).Dispose ();
					}
				}
			}
			// Rows, pending rows, results and the shared-value flag start fresh for each
			// Initialize.
			Rows.Clear ();
			PendingRows.Clear ();
			ResultRows = null;
			this.sharedValuesApplied = false;
			Reader.U ("FireEventsOnBrackets=True");
			// These flags are computed once here so the per-token code can skip dictionary
			// lookups. hasRawPaths may still turn true later when rawDepth registers a raw column.
			hasNestedRows = nestedRowPaths.O () > 0;
			this.hasWildcardRows = wildcardRowPaths.O () > 0;
			hasColumnPaths = columnPaths != null && columnPaths.L () > 0;
			hasNamePaths = namePathColumns != null && namePathColumns.L () > 0;
			hasRawPaths = rawColumnPaths != null && rawColumnPaths.L () > 0;
			hasDelimitedPaths = delimitedPaths != null && delimitedPaths.L () > 0;
			// StringProcessingOptions=3 is passed unless raw paths are present with non-XML output
			// or rawStrings is set; raw capture in ProcessToken passes 0 instead.
			if (!(hasRawPaths && this.outputMode != OutputXml || rawStrings)) {
				Reader.U ("StringProcessingOptions=3");
			}
		}

		/// <summary>
		/// A pending error from an earlier chunk is raised before any new text is given to the
		/// reader.
		/// </summary>
		public void ParseContent(string content) {
			ThrowPendingError ();
			Reader.e (content);
			// A non-null contentType that does not contain "json" is rejected with a "500" error.
			if (!(contentType == null || contentType.Contains ("json"))) {
				throw JsonErrorFactory.CreateException ("500", "Invalid JSON markup. Expected json, but instead found [{0}].", new object[] { contentType });
			}
			try {
				Reader.L ();
			} catch (Exception ex) {
				// Reader errors whose message contains "Invalid JSON" become a JsonErrorFactory
				// exception with code "500"; any other error becomes a DataAccessException with
				// code "500" and the same message.
				if (StringUtil.ExceptionMessage (ex).Contains ("Invalid JSON")) {
					throw JsonErrorFactory.CreateException ("500", "{0} Expected json, but could not parse the response.", new object[] { StringUtil.ExceptionMessage (ex) });
				}
				throw new DataAccessException ("500", StringUtil.ExceptionMessage (ex));
			}
		}

		/// <summary>
		/// Same error mapping as ParseContent, for a slice of a buffer, so it can be called
		/// repeatedly as text arrives.
		/// </summary>
		public void ParseChunk(char[] buffer, int offset, int count) {
			ThrowPendingError ();
			try {
				Reader.u (buffer, offset, count);
			} catch (Exception ex) {
				if (StringUtil.ExceptionMessage (ex).Contains ("Invalid JSON")) {
					throw JsonErrorFactory.CreateException ("500", "{0} Expected json, but could not parse the response.", new object[] { StringUtil.ExceptionMessage (ex) });
				}
				throw new DataAccessException ("500", StringUtil.ExceptionMessage (ex));
			}
		}

		public void FlushRow() {
			ThrowPendingError ();
			// Rows gets a separate ColumnItem built from CurrentRow, not CurrentRow itself,
			// because CurrentRow is cleared right after.
			if (CurrentRow.J () > 0) {
				ColumnItem row = new ColumnItem ();
				row.O (CurrentRow);
				Rows.Add ((object)row);
				CurrentRow.Clear ();
			}
			EmitRows ();
		}

		public bool IsFlattened() {
			return flattened;
		}

		public string NormalizePath(string path) {
			return this.ConvertPath (path, false);
		}

		/// <summary>
		/// Maps a user path to the internal form. For "store.items[i].name": dots become "/", the
		/// "[i]" segment keeps its brackets, and the leading "/json" is added, giving
		/// "/json/store/items[i]/name". Text inside brackets is read as one segment, so dots there
		/// are not separators. If ConvertJsonPath throws, the path is used as given.
		/// </summary>
		public string ConvertPath(string path, bool keepTrailingIndex) {
			if (path.Length <= 0) {
				return "";
			}
			try {
				path = ConvertJsonPath (path, true);
			} catch (Exception) {
			}
			bool inBracket = false;
			for (int i = 0; i < path.Length; i++) {
				char c = path [i];
				if (c == '[') {
					inBracket = true;
					segmentBuffer.U (0);
				} else if (c == ']') {
					inBracket = false;
					if (path [i - 1] == '\'') {
						pathBuffer.sK (segmentBuffer.ToString ());
					} else if (StringUtil.Bx (segmentBuffer.ToString ()) || segmentBuffer.ToString ().ToLower ().Equals ("i")) {
						pathBuffer.sK ("[").sK (segmentBuffer.ToString ()).sK ("]");
					} else {
						pathBuffer.sK (segmentBuffer.ToString ());
					}
					segmentBuffer.U (0);
				} else if (inBracket) {
					// A quote right after "[" or right before "]" is left out of the segment.
					if (!(c == '\'' && (path [i - 1] == '[' || path [i + 1] == ']'))) {
						segmentBuffer.sK (c);
					}
				} else if (c == '\\' || c == '.') {
					pathBuffer.sK ("/");
				} else if (!(i > 0 && c == '/' && path [i - 1] == '/')) {
					pathBuffer.sK (c);
				}
			}
			path = pathBuffer.ToString ();
			if (!path.StartsWith ("/")) {
				path = "/" + path;
			}
			// Every internal path lives under "/json", so it is added when the path does not
			// already start with it (in any letter case).
			if (!path.ToLower ().StartsWith ("/json")) {
				path = "/json" + path;
			}
			if (path.EndsWith ("/")) {
				path = StringCutter.SubstringBetween (path, 0, path.Length - 1);
			}
			// Drops a "[0]" unless it is the last part and keepTrailingIndex is set, another "["
			// follows or a "]" comes just before it, or firstIndex is 0. For "/json/a[0]/b" with
			// firstIndex 1 the result is "/json/a/b"; "/json/a[0][1]/b" keeps its "[0]".
			int start = 0;
			int found = path.IndexOf ("[0]");
			pathBuffer.U (0);
			while (found > 0) {
				pathBuffer.sK (StringCutter.SubstringBetween (path, start, found));
				bool dropIndex = (!keepTrailingIndex || path.Length != found + 3) && (found + 4 >= path.Length || path [found + 3] != '[' && path [found + 4] != '[') && (found < 2 || path [found - 1] != ']' && path [found - 2] != ']') && firstIndex != 0;
				if (!dropIndex) {
					pathBuffer.sK ("[0]");
				}
				start = found + 3;
				found = path.IndexOf ("[0]", start);
				if (found < 0) {
					pathBuffer.sK (StringCutter.SubstringFrom (path, start));
				}
			}
			if (pathBuffer.I () > 0) {
				path = pathBuffer.ToString ();
			}
			pathBuffer.U (0);
			int lastSlash = path.LastIndexOf ('/');
			// Before the last "/", "][" becomes "]/[", so "/json/a[0][1]/b" becomes
			// "/json/a[0]/[1]/b", the same "/[" form ProcessToken writes for nested arrays.
			pathBuffer.sK (StringCutter.SubstringBetween (path, 0, lastSlash).Replace ("][", "]/["));
			pathBuffer.sK (StringCutter.SubstringFrom (path, lastSlash));
			path = pathBuffer.ToString ();
			pathBuffer.U (0);
			segmentBuffer.U (0);
			return path;
		}

		/// <summary>
		/// Converts each key with ConvertPath and keeps the value as the column name, lowercased
		/// when asked. When originals is given it maps each converted path back to a key that had
		/// "[0]" after its first character. A null source gives an empty dictionary.
		/// </summary>
		public ArgumentDictionary BuildRows(ArgumentDictionary source, bool keepTrailingIndex, ArgumentDictionary originals, bool lowerCase) {
			if (source == null) {
				return new ArgumentDictionary (1);
			}
			int capacity = source.L () * 2;
			for (int i = 0; i < PrimeSizes.Length; i++) {
				if (PrimeSizes [i] > capacity) {
					capacity = PrimeSizes [i];
					break;
				}
			}
			ArgumentDictionary result = new ArgumentDictionary (capacity);
			JsonEnumerator keys = source.S ();
			while (keys.sd ()) {
				string key = (string)keys.sX ();
				string value = (string)source.D (key);
				string path = this.ConvertPath (key, keepTrailingIndex);
				result.S ((object)path, (object)(lowerCase ? value.ToLower () : value));
				if (originals != null && key.IndexOf ("[0]") > 0) {
					originals.S ((object)path, (object)key);
				}
			}
			return result;
		}

		/// <summary>
		/// PendingError is never cleared here, so every later public call keeps throwing the same
		/// error.
		/// </summary>
		private void ThrowPendingError() {
			if (PendingError != null) {
				if (PendingError is DataAccessException) {
					throw (DataAccessException)PendingError;
				}
				throw new DataAccessException ("JSON parsing error.", StringUtil.ExceptionMessage (PendingError));
			}
		}

		/// <summary>
		/// Resolves each position in IndexByName to an output column name and stores name to
		/// position in columnIndexes, which persists across calls so batches keep the same names.
		/// Names that are not flattened pass through StringUtil.QB, namePrefix is added to names
		/// without ":", and flattened names are lowercased when lowerCaseNames is set.
		/// </summary>
		private ArgumentDictionary GetColumnIndexes() {
			JsonEnumerator names = IndexByName.S ();
			while (names.sd ()) {
				string name = (string)names.sX ();
				int index = (int)IndexByName.D (name);
				string column;
				if (hasColumnPaths && columnPaths.ContainsKey ((object)name)) {
					column = (string)columnPaths.D (name);
				} else if (hasNamePaths && namePathColumns.ContainsKey ((object)name)) {
					column = (string)namePathColumns.D (name);
				} else if (hasRawPaths && rawColumnPaths.ContainsKey ((object)name)) {
					column = (string)rawColumnPaths.D (name);
				} else if (hasDelimitedPaths && delimitedPaths.ContainsKey ((object)name)) {
					column = (string)delimitedPaths.D (name);
				} else if (useAutoColumns && autoColumnNames.ContainsKey ((object)name)) {
					column = (string)autoColumnNames.D (name);
				} else {
					column = name;
				}
				if (!IsFlattened ()) {
					column = StringUtil.QB (column);
				}
				if (!StringUtil.BH (namePrefix) && column.IndexOf (':') < 0) {
					column = namePrefix + ":" + column;
				}
				if (lowerCaseNames && IsFlattened ()) {
					column = column.ToLower ();
				}
				// A name already held by a different position gets "dupe:" in front: if "title"
				// maps to 2 and another position also resolves to "title", that one becomes
				// "dupe:title". The loop stops once the name starts with "dupe:", so at most one
				// prefix is added, and an already present name keeps its first position.
				lock (columnIndexes) {
					while (!column.StartsWith ("dupe:") && columnIndexes.ContainsKey ((object)column) && index != (int)columnIndexes.D (column)) {
						column = "dupe:" + column;
					}
					if (!columnIndexes.ContainsKey ((object)column)) {
						columnIndexes.S ((object)column, (object)index);
					}
				}
			}
			return columnIndexes;
		}

		/// <summary>
		/// Adds each shared value to every row through PutValue, so a column that also has its own
		/// value in a row ends up as a list. Delimited scalar text goes in only when delimited
		/// paths exist. The flag stops a second pass until Initialize or a batch emit resets it.
		/// </summary>
		private void ApplySharedValues() {
			if (this.sharedValuesApplied) {
				return;
			}
			for (int i = 0; i < Rows.J (); i++) {
				JsonEnumerator keys = sharedValues.P ();
				while (keys.sd ()) {
					string column = (string)keys.sX ();
					foreach (string value in sharedValues.E (column)) {
						PutValue ((ColumnItem)Rows.Y (i), column, value);
					}
				}
				if (hasDelimitedPaths) {
					keys = ScalarValues.P ();
					while (keys.sd ()) {
						string column = (string)keys.sX ();
						PutValue ((ColumnItem)Rows.Y (i), column, ScalarValues.E (column).ToString ());
					}
				}
			}
			this.sharedValuesApplied = true;
		}

		/// <summary>
		/// With a Consumer and a positive batchSize the rows are gathered into ResultRows and given
		/// to Consumer in one call; otherwise each row is built and handed on one at a time, either
		/// to Consumer or through Context when there is no Consumer.
		/// </summary>
		private void EmitRows() {
			bool batched = Consumer != null && batchSize > 0;
			ApplySharedValues ();
			ArgumentDictionary indexes = this.GetColumnIndexes ();
			if (batched) {
				ResultRows = new ExpressionList<ConnectionSettings> ();
			}
			for (int i = 0; i < Rows.J (); i++) {
				ConnectionSettings row;
				if (batched) {
					row = Context.Bj ();
				} else {
					row = Context.BK ();
				}
				// Flattened rows take the raw ColumnItem with the whole name-to-position map.
				// Other rows copy column by column, skipping positions past the end of a row that
				// was built before that column first appeared.
				if (IsFlattened ()) {
					row.BA (true);
					row.By ((ColumnItem)Rows.Y (i));
					row.Bi (indexes);
				} else {
					row.Bw ("*");
					ConnectionSettings values = Context.Bj ();
					JsonEnumerator keys = indexes.S ();
					ColumnItem source = (ColumnItem)Rows.Y (i);
					int count = source.J ();
					while (keys.sd ()) {
						string column = (string)keys.sX ();
						int index = (int)indexes.D (column);
						if (index < count) {
							if (source.Y (index) is ColumnItem) {
								values.Ts (column, (ColumnItem)source.Y (index));
							} else {
								values.Tr (column, (string)source.Y (index));
							}
						}
					}
					row.BN (values);
				}
				if (Consumer == null) {
					Context.BT ();
				} else if (!batched) {
					Consumer.c (Context);
				} else {
					ResultRows.Add (row);
				}
			}
			if (batched) {
				Consumer.X (ResultRows);
			}
			// In batch mode Rows is emptied and the shared-value flag reset, so the next batch
			// gets the shared values again rather than emitting rows twice.
			if (batchSize > 0) {
				Rows.Clear ();
				this.sharedValuesApplied = false;
			}
		}

		/// <summary>
		/// Rows already collected by a batch emit are returned without rebuilding. Otherwise
		/// CurrentRow is added to Rows and every row is built with Context, with no Consumer
		/// involved.
		/// </summary>
		public ExpressionList<ConnectionSettings> TakeResults() {
			if (ResultRows != null && ResultRows.Tr () > 0) {
				return ResultRows;
			}
			ThrowPendingError ();
			if (CurrentRow.J () > 0) {
				ColumnItem pending = new ColumnItem ();
				pending.O (CurrentRow);
				Rows.Add ((object)pending);
				CurrentRow.Clear ();
			}
			ApplySharedValues ();
			ArgumentDictionary indexes = this.GetColumnIndexes ();
			ResultRows = new ExpressionList<ConnectionSettings> ();
			for (int i = 0; i < Rows.J (); i++) {
				ConnectionSettings row = Context.Bj ();
				if (IsFlattened ()) {
					row.BA (true);
					row.By ((ColumnItem)Rows.Y (i));
					row.Bi (indexes);
				} else {
					JsonEnumerator keys = indexes.S ();
					ColumnItem source = (ColumnItem)Rows.Y (i);
					int count = source.J ();
					while (keys.sd ()) {
						string column = (string)keys.sX ();
						int index = (int)indexes.D (column);
						if (index < count) {
							if (source.Y (index) is ColumnItem) {
								row.Ts (column, (ColumnItem)source.Y (index));
							} else {
								row.Tr (column, (string)source.Y (index));
							}
						}
					}
				}
				ResultRows.Add (row);
			}
			return ResultRows;
		}

		/// <summary>
		/// Builds a column name from the current path. While collecting, the part after the segment
		/// that follows BasePath's last slash is used: with BasePath "/json/data" and path
		/// "/json/data/item/price" the result is "item/price", written as "item_price". Outside a
		/// row and outside collecting the name stays "/", written as a single separator.
		/// </summary>
		private string CurrentColumnName() {
			string name = "/";
			if (InRow) {
				if (RowPath.Length <= NamePathBuilder.I ()) {
					name = StringCutter.b (NamePathBuilder, BasePath.Length + 1);
				}
			} else if (IsCollecting) {
				string path = UsePathNames ? PathBuilder.ToString () : NamePathBuilder.ToString ();
				int baseSlash = BasePath.LastIndexOf ('/');
				int lastSlash = path.LastIndexOf ('/');
				if (lastSlash > baseSlash && lastSlash != path.Length - 1) {
					name = StringCutter.SubstringFrom (path, baseSlash + 1);
					name = StringCutter.SubstringFrom (name, name.IndexOf ('/') + 1);
					// With ignoreIndexes, leading "[n]" parts and the slash after them are
					// removed, so "[2]/price" becomes "price".
					if (ignoreIndexes) {
						while (name.IndexOf ('[') == 0) {
							name = StringCutter.SubstringFrom (name, name.IndexOf (']') + 1);
							if (name.IndexOf ('/') == 0) {
								name = StringCutter.SubstringFrom (name, 1);
							}
						}
					}
				}
			}
			// Each "/" becomes pathSeparator unless it follows a backslash, in which case it
			// replaces that backslash and stays literal. Without keepBrackets, "[" becomes
			// pathSeparator and "]" is dropped, so "item[2]/price" gives "item_2_price". The
			// result is never longer than the input.
			char[] chars = new char[name.Length];
			int length = 0;
			for (int i = 0; i < name.Length; i++) {
				char c = name [i];
				if (c == '/' || c == '\\') {
					if (length != 0 && chars [length - 1] == '\\') {
						length--;
						chars [length] = c;
						length++;
					} else {
						chars [length] = c == '\\' ? '\\' : pathSeparator;
						length++;
					}
				} else if (c == '[' && !keepBrackets) {
					chars [length] = pathSeparator;
					length++;
				} else if (!(c == ']' && !keepBrackets)) {
					chars [length] = c;
					length++;
				}
			}
			return new string (chars, 0, length);
		}

		/// <summary>
		/// Texts that arrive before a close are joined with separator, so "a" then "b" give "a,b".
		/// While capturing raw in JSON mode the text is taken verbatim; in other non-XML modes it
		/// adds an empty piece.
		/// </summary>
		public void AppendValue(string text) {
			if (PendingError != null) {
				return;
			}
			try {
				string value = "";
				if (capturingRaw && this.outputMode != OutputXml) {
					if (this.outputMode == OutputJson) {
						value = text;
					}
				} else if (Reader.C () == 5) {
					value = null;
					ValueReady = true;
				} else {
					// With raw paths in JSON output and rawStrings off, the text goes through
					// StringUtil.EO, matching the string option chosen in Initialize.
					if (hasRawPaths && this.outputMode != OutputXml && !rawStrings) {
						value = StringUtil.EO (text, true);
					} else {
						value = text;
					}
					ValueReady = false;
				}
				if (valueBuilder.I () > 0) {
					valueBuilder.sK (separator);
				}
				if (value != null) {
					valueBuilder.sK (value);
				}
			} catch (Exception ex) {
				PendingError = ex;
			}
		}

		/// <summary>
		/// Called per opening or name token. It pushes path segments, starts collecting when a row
		/// path is reached, marks nested rows and raw captures, and stores text that was waiting
		/// when a container opens.
		/// </summary>
		public void ProcessToken(string token) {
			if (PendingError != null) {
				return;
			}
			try {
				// In batch mode a full batch is emitted before the token can add more rows.
				if (IsCollecting && batchSize > 0 && Rows.J () == batchSize) {
					EmitRows ();
				}
				string wildcardPath = "";
				// Grows the stacks one step before depth could run past their end.
				if (depth == PathStarts.Length - 1) {
					GrowStacks ();
				}
				int level = Reader.W () - 1;
				// Inside an array PathBuilder gets the numeric index while NamePathBuilder gets
				// "[i]", so name paths do not depend on position: entry 2 of "items" gives
				// "/json/items[2]" and "/json/items[i]".
				if (IsArrayElement (level)) {
					int index = Reader.a (level - 1);
					if (UsePathNames) {
						if (token.Equals ("[")) {
							depth++;
							PathStarts [depth] = PathBuilder.I ();
							NameStarts [depth] = NamePathBuilder.I ();
							if (this.hasWildcardRows) {
								IndexStarts [depth] = IndexPathBuilder.I ();
							}
							// An array directly inside an array gets an extra "/", giving "/[i]"
							// per nested level, the form ConvertPath produces for "][".
							if (IsNestedArrayElement (level)) {
								PathBuilder.sK ("/");
								NamePathBuilder.sK ("/");
								if (this.hasWildcardRows) {
									IndexPathBuilder.sK ("/");
								}
							}
							PathBuilder.sK ("[").sK ((object)index).sK ("]");
							NamePathBuilder.sK ("[i]");
							if (this.hasWildcardRows) {
								IndexPathBuilder.sK ("[i]");
							}
						} else if (IsNestedArrayElement (level)) {
							depth++;
							PathStarts [depth] = PathBuilder.I ();
							PathBuilder.sK ("/").sK ("[").sK ((object)index).sK ("]");
							NameStarts [depth] = NamePathBuilder.I ();
							NamePathBuilder.sK ("/[i]");
							if (this.hasWildcardRows) {
								IndexStarts [depth] = IndexPathBuilder.I ();
								IndexPathBuilder.sK ("/[i]");
							}
						} else if (!(index < firstIndex || PathBuilder.ToString ().Equals (BasePath))) {
							depth++;
							PathStarts [depth] = PathBuilder.I ();
							if (!PathBuilder.ToString ().Equals (RowPath)) {
								PathBuilder.sK ("[").sK ((object)index).sK ("]");
							}
							NameStarts [depth] = NamePathBuilder.I ();
							if (this.hasWildcardRows) {
								IndexStarts [depth] = IndexPathBuilder.I ();
							}
						}
					}
					if (IsCollecting && token.Equals ("[")) {
						rowDepth++;
					}
					// Records the array level limited by arrayLimit; if the parent's count is
					// still below the limit and this token opens an array, the limit moves down to
					// this level.
					if (arrayLimit >= 0 && IsCollecting && !BasePath.Equals (NamePathBuilder.ToString ())) {
						limitLevel = level - 1;
						if (Reader.a (limitLevel) < arrayLimit && token.Equals ("[")) {
							limitLevel = level;
						}
					}
				} else if (!(token.Equals ("{") || token.Equals ("["))) {
					if (this.hasWildcardRows) {
						wildcardPath = (UsePathNames ? PathBuilder : NamePathBuilder) + "/*";
					}
					depth++;
					NameStarts [depth] = NamePathBuilder.I ();
					NamePathBuilder.sK ("/").sK (token);
					if (UsePathNames) {
						PathStarts [depth] = PathBuilder.I ();
						PathBuilder.sK ("/").sK (token);
					}
					if (this.hasWildcardRows) {
						IndexStarts [depth] = IndexPathBuilder.I ();
						IndexPathBuilder.sK ("/").sK (token);
					}
					if (hasDelimitedPaths) {
						currentContainerPath = UsePathNames ? PathBuilder.ToString () : NamePathBuilder.ToString ();
					}
				} else {
					if (token.Equals ("[")) {
						if (arrayLimit >= 0 && IsCollecting) {
							if (!(limitLevel >= 0 && Reader.a (limitLevel) >= arrayLimit || BasePath.Equals (NamePathBuilder.ToString ()))) {
								limitLevel = level;
							}
						}
						// collectArrayNames records each array's column name once with whether it
						// was met while collecting; the bare separator name of the root is
						// skipped.
						if (collectArrayNames) {
							string name = CurrentColumnName ();
							if (!(arrayNames.ContainsKey ((object)name) || name.Length == 1 && name [0] == pathSeparator)) {
								arrayNames.P (name, IsCollecting);
							}
						}
					}
					if (IsCollecting) {
						if (NamePathBuilder.I () >= BasePath.Length) {
							rowDepth++;
						}
					}
				}
				// A wildcard match starts collecting at this child: IndexPathBuilder restarts as
				// the wildcard path and takes its level starts from PathStarts, and the child's
				// token becomes the repeat element name.
				if (!IsCollecting) {
					if (this.hasWildcardRows && wildcardRowPaths.Contains ((object)wildcardPath)) {
						RepeatPath = wildcardPath;
						IndexPathBuilder.U (0);
						IndexStarts = new int[PathStarts.Length];
						for (int i = 0; i <= depth; i++) {
							IndexStarts [i] = PathStarts [i];
						}
						IndexPathBuilder.sK (wildcardPath);
						BasePath = NamePathBuilder.ToString ();
						IsCollecting = true;
						repeatElementName = token;
						rowDepth = 0;
					} else if (rowPathSet.Contains ((object)NamePathBuilder.ToString ()) || UsePathNames && rowPathSet.Contains ((object)PathBuilder.ToString ())) {
						IsCollecting = true;
						repeatElementName = token.Equals ("[") ? LastSegmentName () : token;
						rowDepth = 0;
						BasePath = NamePathBuilder.ToString ();
						if (UsePathNames) {
							PathBuilder.U (0);
							PathBuilder.sK (NamePathBuilder);
							PathStarts = new int[NameStarts.Length];
							for (int i = 0; i <= depth; i++) {
								PathStarts [i] = NameStarts [i];
							}
						}
					}
				}
				if (hasNestedRows && nestedRowPaths.Contains ((object)NamePathBuilder.ToString ())) {
					InRow = true;
					RowPath = NamePathBuilder.ToString ();
				}
				// Registers the current name path as a raw column at rawDepth + 1 below the row,
				// named by CurrentColumnName, and passes StringProcessingOptions=0 from then on.
				if (!(rawDepth < 0 || rowDepth != rawDepth + 1 || capturingRaw)) {
					if (rawColumnPaths == null) {
						rawColumnPaths = new ArgumentDictionary ();
					}
					if (!rawColumnPaths.ContainsKey ((object)NamePathBuilder.ToString ())) {
						hasRawPaths = true;
						Reader.U ("StringProcessingOptions=0");
						rawColumnPaths.S ((object)NamePathBuilder.ToString (), (object)CurrentColumnName ());
					}
				}
				// Starts a raw capture when the name or wildcard path is a raw column.
				// rawStartLevel is one lower when the capture comes from rawDepth so the enclosing
				// element is part of the captured path. The writer or builder is created once and
				// reset for later captures.
				if (hasRawPaths && !capturingRaw && IsCollecting) {
					if (rawColumnPaths.ContainsKey ((object)NamePathBuilder.ToString ()) || rawColumnPaths.ContainsKey ((object)IndexPathBuilder.ToString ())) {
						capturingRaw = true;
						rawStartLevel = level;
						if (rowDepth == rawDepth + 1) {
							rawStartLevel--;
						}
						if (this.outputMode == OutputXml) {
							if (tableWriter == null) {
								tableWriter = new TableWriter ();
							} else {
								tableWriter.M ();
							}
							tableWriter.b (false);
							tableWriter.g (true);
						} else if (this.outputMode == OutputJson) {
							if (xpathBuilder == null) {
								xpathBuilder = new JsonXPathBuilder ();
							} else {
								xpathBuilder.Reset ();
							}
							xpathBuilder.SetRowFormat (true);
							xpathBuilder.SetCompact (compactOutput);
						}
					}
				}
				if (pathSink != null) {
					pathSink.p (PathBuilder);
				}
				// If text is waiting when an object or array opens, it is stored first under the
				// enclosing column. When PathBuilder ends in "]" the trailing separator part, the
				// index, is cut off, so "item_2" becomes "item".
				if (valueBuilder.I () > 0 && (token.Equals ("{") || token.Equals ("["))) {
					string name = CurrentColumnName ();
					if (UsePathNames && PathBuilder.S (PathBuilder.I () - 1) == ']') {
						name = StringCutter.SubstringBetween (name, 0, name.LastIndexOf (pathSeparator));
					}
					SetValue (name, valueBuilder.ToString ());
				}
				ValueReady = true;
			} catch (Exception ex) {
				PendingError = ex;
			}
		}

		/// <summary>
		/// Used as repeatElementName when collecting starts on a "[" token, so the row is named
		/// from PathBuilder's last segment instead of the bracket.
		/// </summary>
		private string LastSegmentName() {
			return StringCutter.E (PathBuilder, PathBuilder.R ("/") + 1, PathBuilder.R ("["));
		}

		/// <summary>
		/// Called per closing token. "]", "}" and "json" end containers and may end rows; any other
		/// token ends a value, which is then matched to a column, captured raw, added to delimited
		/// text or ignored.
		/// </summary>
		public void CloseToken(string token) {
			if (PendingError != null) {
				return;
			}
			if (pathSink != null) {
				pathSink.f (PathBuilder, valueBuilder.ToString ());
			}
			int level = Reader.W () - 1;
			bool overLimit = false;
			// Once the count at limitLevel reaches arrayLimit, waiting text is thrown away; the
			// limit ends when the array at that level closes.
			if (limitLevel >= 0) {
				if (Reader.a (limitLevel) >= arrayLimit) {
					overLimit = true;
					valueBuilder.U (0);
					ValueReady = true;
				}
				if (token.Equals ("]") && level == limitLevel) {
					limitLevel = -1;
				}
			}
			if (token.Equals ("]") || token.Equals ("}") || token.Equals ("json")) {
				if (IsArrayElement (level)) {
					try {
						// With trackEmptyObjects, a "}" closing right after a "[" close records a
						// null under the current column, and its name under
						// "json:repeatElementOrder" when order is tracked.
						if (trackEmptyObjects && !overLimit && token.Equals ("}") && lastContainer.Equals ("[")) {
							string name = CurrentColumnName ();
							SetValue (name, (string)null);
							if (trackElementOrder) {
								SetValue ("json:repeatElementOrder", name);
							}
						}
					} catch (DataAccessException) {
					}
					if (UsePathNames && IsNestedArrayElement (level)) {
						if (capturingRaw) {
							try {
								this.WriteRaw (null, false);
							} catch (Exception ex) {
								PendingError = ex;
							}
						}
						PopLevel ();
					} else {
						// In RepeatEachEntry mode the entries' text is kept until "]" and stored
						// here in one go, when StringUtil.BH accepts lastToken.
						if (token.Equals ("]")) {
							if (repeatMode == RepeatEachEntry && StringUtil.BH (lastToken)) {
								try {
									SetValue (CurrentColumnName (), valueBuilder.ToString ());
								} catch (Exception ex) {
									PendingError = ex;
								}
							}
							if (capturingRaw && UsePathNames) {
								try {
									this.WriteRaw (null, false);
								} catch (Exception ex) {
									PendingError = ex;
								}
							}
						}
						if (!capturingRaw) {
							try {
								if (CloseRow (token)) {
									ValueReady = true;
								}
							} catch (Exception ex) {
								PendingError = ex;
							}
						}
						// Pops only when ProcessToken pushed a level for this entry, using the
						// same firstIndex and BasePath test, so pushes and pops stay paired.
						if (UsePathNames && (token.Equals ("]") || Reader.a (level - 1) >= firstIndex && !PathBuilder.ToString ().Equals (BasePath))) {
							PopLevel ();
						}
					}
				} else if (level == 0) {
					try {
						if (capturingRaw) {
							try {
								this.WriteRaw (null, false);
							} catch (Exception ex) {
								PendingError = ex;
							}
						}
						if (CloseRow (token)) {
							ValueReady = true;
						}
						if (batchSize > 0) {
							EmitRows ();
						}
						PopLevel ();
					} catch (Exception ex) {
						PendingError = ex;
					}
				}
				// rowDepth counts container levels below BasePath and goes back to -1 once
				// collecting stops.
				if (IsCollecting) {
					if (!(NamePathBuilder.I () < BasePath.Length || token.Equals ("}") && IsArrayElement (level))) {
						rowDepth--;
					}
				} else {
					rowDepth = -1;
				}
				// Remembers what just closed for the repeat checks on the next close; lastIndex is
				// kept only after "]".
				lastContainer = level > 0 ? Reader.V (level - 1) : "";
				lastLevel = level - 1;
				lastToken = token;
				if (token.Equals ("]")) {
					lastIndex = Reader.a (level);
				} else {
					lastIndex = -1;
				}
			} else {
				// For a token StringUtil.BH accepts, opener is read from the reader at this level;
				// otherwise it is the token itself. arrayItem marks such a token whose opener is
				// "[", an array entry.
				string opener = StringUtil.BH (token) ? Reader.V (level) : token;
				bool arrayItem = StringUtil.BH (token) && opener.Equals ("[");
				string namePath = NamePathBuilder.ToString ();
				string path = UsePathNames ? PathBuilder.ToString () : namePath;
				string order = "";
				// Past the array limit the value is dropped, but the level is still popped and the
				// last-close state updated so later paths stay correct.
				if (overLimit) {
					if (!arrayItem) {
						PopLevel ();
						lastContainer = opener;
						lastLevel = level;
					} else {
						lastContainer = level > 0 ? Reader.V (level - 1) : "";
						lastLevel = level - 1;
					}
					lastToken = token;
				} else {
					try {
						string column = null;
						// Column lookup order: exact column path, name-path column, delimited
						// path, column path with this entry's index (numeric path, then name
						// path), column path inside a nested row, wildcard index path, then auto
						// columns.
						if (hasColumnPaths && columnPaths.ContainsKey ((object)path)) {
							if (!(repeatMode == RepeatEachEntry && StringUtil.BH (token))) {
								column = ResolveColumn (columnPaths, path, arrayItem);
								if (trackElementOrder) {
									order = (string)columnPaths.D (path);
								}
							}
						} else if (hasNamePaths && namePathColumns.ContainsKey ((object)namePath)) {
							// A name that closes again at the same level right after itself is
							// skipped for name-path columns.
							if (!(lastLevel == level && lastContainer.Equals (token))) {
								column = ResolveColumn (namePathColumns, namePath, arrayItem);
								if (trackElementOrder) {
									order = (string)namePathColumns.D (namePath);
								}
							}
						} else {
							bool skipDelimited;
							if (hasDelimitedPaths) {
								// A value counts as delimited when its container path is a
								// delimited path, when its name path is one and is not in
								// ignoredPaths, or, under a wildcard row, when the index path is
								// one.
								if (!delimitedPaths.ContainsKey ((object)currentContainerPath) && (!delimitedPaths.ContainsKey ((object)namePath) || ignoredPaths.ContainsKey ((object)namePath))) {
									skipDelimited = StringUtil.BH (RepeatPath) || !delimitedPaths.ContainsKey ((object)IndexPathBuilder.ToString ());
								} else {
									skipDelimited = false;
								}
							} else {
								skipDelimited = true;
							}
							if (!skipDelimited) {
								// Delimited text is joined with separator per column: into
								// ObjectValues in a nested row, ArrayValues while collecting,
								// ScalarValues otherwise. CloseRow or ApplySharedValues stores it
								// later, so column is cleared here to skip a direct store.
								if (!(lastLevel == level && lastContainer.Equals (token) && (repeatMode != RepeatEachEntry || !lastToken.Equals ("]")))) {
									column = currentContainerPath;
									if (!StringUtil.BH (RepeatPath) && delimitedPaths.ContainsKey ((object)IndexPathBuilder.ToString ())) {
										column = (string)delimitedPaths.D (IndexPathBuilder.ToString ());
									} else if (StringUtil.BH ((string)delimitedPaths.D (currentContainerPath))) {
										column = namePath;
									}
									if (!(arrayItem && repeatMode == RepeatEachEntry)) {
										if (InRow) {
											if (ObjectValues.ContainsKey ((object)column)) {
												ObjectValues.E (column).sK (separator).sK (valueBuilder.ToString ());
											} else {
												ObjectValues.P (column, new SqlTextBuilder (valueBuilder.ToString ()));
											}
										} else if (IsCollecting) {
											if (ArrayValues.ContainsKey ((object)column)) {
												ArrayValues.E (column).sK (separator).sK (valueBuilder.ToString ());
											} else {
												ArrayValues.P (column, new SqlTextBuilder (valueBuilder.ToString ()));
											}
										} else {
											if (ScalarValues.ContainsKey ((object)column)) {
												ScalarValues.E (column).sK (separator).sK (valueBuilder.ToString ());
											} else {
												ScalarValues.P (column, new SqlTextBuilder (valueBuilder.ToString ()));
											}
										}
									}
									column = null;
								}
							} else if (arrayItem && hasColumnPaths && columnPaths.ContainsKey ((object)(path + "[" + Reader.a (level) + "]"))) {
								column = ResolveColumn (columnPaths, path + "[" + Reader.a (level) + "]", arrayItem);
								if (trackElementOrder) {
									order = (string)columnPaths.D (path + "[" + Reader.a (level) + "]");
								}
							} else if (arrayItem && hasColumnPaths && columnPaths.ContainsKey ((object)(namePath + "[" + Reader.a (level) + "]"))) {
								column = ResolveColumn (columnPaths, namePath + "[" + Reader.a (level) + "]", arrayItem);
								if (trackElementOrder) {
									order = (string)columnPaths.D (namePath + "[" + Reader.a (level) + "]");
								}
							} else if (InRow && hasColumnPaths && columnPaths.ContainsKey ((object)namePath)) {
								column = namePath;
								if (trackElementOrder) {
									order = (string)columnPaths.D (namePath);
								}
							} else if (IsCollecting && hasColumnPaths && !StringUtil.BH (RepeatPath) && columnPaths.ContainsKey ((object)IndexPathBuilder.ToString ())) {
								column = IndexPathBuilder.ToString ();
								if (trackElementOrder) {
									order = (string)columnPaths.D (IndexPathBuilder.ToString ());
								}
							} else if (useAutoColumns && IsCollecting && !capturingRaw && !(lastToken.Equals ("}") && !lastContainer.Equals ("["))) {
								if (rowPathSet.O () == 1) {
									if (UsePathNames && !ignoreIndexes) {
										column = path;
									} else {
										column = namePath;
									}
									if (!(autoColumnNames.ContainsKey ((object)column) && (!arrayItem || repeatMode != RepeatWithIndex))) {
										string name = CurrentColumnName ();
										// Outside arrays a trailing separator plus parent index is
										// cut from the name: with parent index 3, "item_3" becomes
										// "item".
										if (!opener.Equals ("[")) {
											int parentIndex = Reader.a (level - 1);
											if (parentIndex > 0) {
												indexSuffix.U (0);
												indexSuffix.sK (pathSeparator).sK ((object)parentIndex);
												name = StringCutter.SubstringBetween (name, 0, name.Length - indexSuffix.I ());
											}
										}
										if (!IsFlattened ()) {
											name = StringUtil.QB (name);
										}
										// In RepeatWithIndex mode each array entry gets its own
										// key and name, such as "tags_1" and "tags_2".
										if (arrayItem && repeatMode == RepeatWithIndex) {
											autoColumnNames.S ((object)(column + pathSeparator + Reader.a (level)), (object)(name + pathSeparator + Reader.a (level)));
										} else {
											autoColumnNames.S ((object)column, (object)name);
										}
									}
									if (trackElementOrder) {
										order = CurrentColumnName ();
										if (!IsFlattened ()) {
											order = StringUtil.QB (order);
										}
									}
								} else {
									column = CurrentColumnName ();
									if (!opener.Equals ("[")) {
										int parentIndex = Reader.a (level - 1);
										if (parentIndex > 0) {
											indexSuffix.U (0);
											indexSuffix.sK (pathSeparator).sK ((object)parentIndex);
											column = StringCutter.SubstringBetween (column, 0, column.Length - indexSuffix.I ());
										}
									}
									if (!IsFlattened ()) {
										column = StringUtil.QB (column);
									}
									if (trackElementOrder) {
										order = column;
									}
								}
							}
						}
						// During a raw capture the value only goes into the capture; a null or
						// empty column stores nothing.
						if (capturingRaw) {
							this.WriteRaw (token, arrayItem);
						} else if (!StringUtil.BH (column)) {
							// In RepeatEachEntry mode array entries are skipped here because their
							// text is stored when "]" closes, and a name closing straight after
							// its own array at this level adds no second value.
							if (repeatMode == RepeatEachEntry) {
								if (!StringUtil.BH (token)) {
									if (!(ValueReady && lastLevel == level && lastContainer.Equals (token) && lastToken.Equals ("]"))) {
										if (!(InRow && ValueReady && namePath.Equals (RowPath) && namePath.EndsWith (token))) {
											SetValue (column, ValueReady ? null : valueBuilder.ToString ());
											if (trackElementOrder) {
												SetValue ("json:repeatElementOrder", order);
											}
										}
									}
								}
							} else {
								if (arrayItem && repeatMode == RepeatWithIndex) {
									column = column + pathSeparator + Reader.a (level);
									if (trackElementOrder) {
										order = order + pathSeparator + Reader.a (level);
									}
								}
								// A name closing again at the same level after itself is skipped,
								// and inside a nested row the row element's own null is not
								// stored.
								if (!(!arrayItem && lastLevel == level && lastContainer.Equals (token) && !opener.Equals (lastToken))) {
									string value = ValueReady ? null : valueBuilder.ToString ();
									if (!(InRow && value == null && namePath.Equals (RowPath) && namePath.EndsWith (token))) {
										SetValue (column, ValueReady ? null : valueBuilder.ToString ());
										if (trackElementOrder) {
											SetValue ("json:repeatElementOrder", order);
										}
									}
								}
							}
						}
						// Lets CloseRow end the row when the closing value is itself the row or
						// nested row element.
						if (opener.Equals (token)) {
							CloseRow (token);
						}
					} catch (Exception ex) {
						PendingError = ex;
					}
					// Waiting text is cleared after each value except for an array entry in a
					// non-delimited repeat mode outside raw capture, where it is kept for the
					// array's "]".
					if (!(token.Equals ("") && !capturingRaw && repeatMode != RepeatDelimited)) {
						valueBuilder.U (0);
						ValueReady = true;
					}
					// Named values were pushed by ProcessToken and are popped here; array entries
					// were not, so only the last-close state moves up a level.
					if (!arrayItem) {
						PopLevel ();
						lastContainer = opener;
						lastLevel = level;
					} else {
						lastContainer = level > 0 ? Reader.V (level - 1) : "";
						lastLevel = level - 1;
					}
					lastToken = token;
				}
			}
		}

		/// <summary>
		/// While collecting the path itself is the column. Outside rows the value goes to
		/// sharedValues under the mapped name and null comes back so nothing goes into the row; in
		/// RepeatEachEntry mode each array entry replaces the earlier list.
		/// </summary>
		private string ResolveColumn(ArgumentDictionary columns, string path, bool arrayItem) {
			if (IsCollecting) {
				return path;
			}
			string column = (string)columns.D (path);
			if (!sharedValues.ContainsKey ((object)column)) {
				sharedValues.P (column, new CachedList<string> ());
			} else if (arrayItem && repeatMode == RepeatEachEntry) {
				sharedValues.E (column).Clear ();
			}
			sharedValues.E (column).Add ((object)valueBuilder.ToString ());
			return null;
		}

		/// <summary>
		/// Level 0 never counts, since no level above it can be tested for "[".
		/// </summary>
		private bool IsArrayElement(int level) {
			return level >= 1 && Reader.V (level - 1).Equals ("[");
		}

		/// <summary>
		/// Needs level 2 or more so level - 2 stays in range; ProcessToken uses it to add the "/"
		/// between nested array indexes.
		/// </summary>
		private bool IsNestedArrayElement(int level) {
			return level >= 2 && Reader.V (level - 2).Equals ("[");
		}

		/// <summary>
		/// Values inside a nested row go to AttributeRow, all others to CurrentRow.
		/// </summary>
		private void SetValue(string name, string value) {
			if (InRow) {
				PutValue (AttributeRow, name, value);
			} else {
				PutValue (CurrentRow, name, value);
			}
		}

		/// <summary>
		/// Finds or assigns the column position, grows the row to reach it and stores the value. A
		/// second value for a filled slot turns it into a list, e.g. "a" then "b" gives ["a","b"]
		/// and "c" is added after, unless keepFirstValue keeps the first value. Waiting text is
		/// cleared after a store.
		/// </summary>
		private void PutValue(ColumnItem row, string name, string value) {
			object found = IndexByName.D (name);
			int index;
			if (found == null) {
				index = IndexByName.L ();
				IndexByName.S ((object)name, (object)index);
			} else {
				index = (int)found;
			}
			if (index >= row.J ()) {
				row.V (index + 1);
			}
			object current = row.Y (index);
			// With padArrays, a value inside an object that is an array entry gets a list slot
			// sized from Reader.a(level - 1), so values from different entries keep their
			// positions; values whose name path is the column right below BasePath or RowPath are
			// not padded.
			if (padArrays) {
				bool pad = true;
				string column = name;
				if (useAutoColumns && name [0] == '/') {
					column = CurrentColumnName ();
				}
				if (InRow) {
					if (NamePathBuilder.ToString ().Equals (RowPath + "/" + StringCutter.SubstringFrom (column, column.IndexOf (pathSeparator) + 1))) {
						pad = false;
					}
				} else if (NamePathBuilder.ToString ().Equals (BasePath + "/" + column)) {
					pad = false;
				}
				if (pad) {
					int level = Reader.W () - 2;
					if (level >= 0 && Reader.V (level).Equals ("{") && IsArrayElement (level)) {
						int count = Reader.a (level - 1);
						if (current == null) {
							if (count > 0) {
								ColumnItem list = new ColumnItem ();
								list.V (count);
								row.W (list, index);
								current = list;
							}
						} else if (current is ColumnItem) {
							ColumnItem list = (ColumnItem)current;
							if (count > list.J ()) {
								list.V (count);
							}
						} else {
							ColumnItem list = new ColumnItem ();
							list.Add ((object)(string)current);
							if (count > list.J ()) {
								list.V (count);
							}
							row.W (list, index);
							current = list;
						}
					}
				}
			}
			// A first null is remembered in OpenIndexes; if a value later arrives for that empty
			// slot it becomes [null, value], so the earlier null is not lost.
			if (current == null) {
				int pending = pendingIndex ? OpenIndexes.IndexOf ((object)index) : -1;
				if (pending >= 0) {
					ColumnItem list = new ColumnItem ();
					list.Add ((object)null);
					list.Add ((object)value);
					row.W (list, index);
					OpenIndexes.q (pending);
					if (OpenIndexes.I () == 0) {
						pendingIndex = false;
					}
				} else {
					row.W (value, index);
					if (value == null) {
						OpenIndexes.Add ((object)index);
						pendingIndex = true;
					}
				}
			} else if (current is ColumnItem) {
				((ColumnItem)current).Add ((object)value);
			} else {
				if (keepFirstValue) {
					return;
				}
				ColumnItem list = new ColumnItem ();
				list.Add ((object)(string)current);
				list.Add ((object)value);
				row.W (list, index);
			}
			valueBuilder.U (0);
			ValueReady = true;
		}

		/// <summary>
		/// Returns true when the name path is BasePath or RowPath. At BasePath it stores delimited
		/// array text, stops collecting when the row element itself closed, emits the row and
		/// starts a new CurrentRow.
		/// </summary>
		private bool CloseRow(string token) {
			if (!IsCollecting) {
				return false;
			}
			string path = NamePathBuilder.ToString ();
			if (path.Equals (BasePath)) {
				if (hasDelimitedPaths) {
					JsonEnumerator keys = ArrayValues.P ();
					while (keys.sd ()) {
						string column = (string)keys.sX ();
						SetValue (column, ArrayValues.E (column).ToString ());
					}
					ArrayValues.Clear ();
				}
				if (path.EndsWith (token) && !StringUtil.BH (token)) {
					IsCollecting = false;
				}
				// With nested rows each pending row becomes one output row, taking CurrentRow's
				// values and filling empty slots from the pending row; where both have values they
				// are joined into a list. A base id "7" with two pending rows gives two rows that
				// both carry id 7.
				if (PendingRows.J () > 0) {
					CurrentRow.V (IndexByName.L ());
					if (writeRepeatName) {
						SetValue (this.repeatElementNameKey, repeatElementName);
					}
					for (int i = 0; i < PendingRows.J (); i++) {
						ColumnItem row = new ColumnItem ();
						ColumnItem pending = (ColumnItem)PendingRows.Y (i);
						row.O (CurrentRow);
						int count = pending.J ();
						if (count > CurrentRow.J ()) {
							row.V (count);
						}
						for (int j = 0; j < count; j++) {
							if (row.Y (j) == null) {
								row.W (pending.Y (j), j);
							} else if (pending.Y (j) != null) {
								object existing = row.Y (j);
								if (existing is ColumnItem) {
									if (pending.Y (j) is ColumnItem) {
										((ColumnItem)existing).O ((ColumnItem)pending.Y (j));
									} else {
										((ColumnItem)existing).Add ((object)(string)pending.Y (j));
									}
								} else {
									ColumnItem merged = new ColumnItem ();
									merged.Add ((object)(string)existing);
									if (pending.Y (j) is ColumnItem) {
										merged.O ((ColumnItem)pending.Y (j));
									} else {
										merged.Add ((object)(string)pending.Y (j));
									}
									row.W (merged, j);
								}
							}
						}
						Rows.Add ((object)row);
					}
					PendingRows = new ColumnItem ();
				} else if (addBaseRows || !hasNestedRows) {
					// The row is not added when collecting stopped with nothing collected on a
					// close other than "]", or when the base path is the wildcard parent itself,
					// since its children are the rows.
					if (!(!IsCollecting && CurrentRow.J () <= 0 && !token.Equals ("]") || !StringUtil.BH (RepeatPath) && (BasePath + "/*").Equals (RepeatPath))) {
						CurrentRow.V (IndexByName.L ());
						if (writeRepeatName) {
							SetValue (this.repeatElementNameKey, repeatElementName);
						}
						Rows.Add ((object)CurrentRow);
					}
				}
				CurrentRow = new ColumnItem ();
				OpenIndexes.Clear ();
				pendingIndex = false;
				return true;
			}
			// At a nested row path the delimited object text is stored and AttributeRow goes to
			// PendingRows; InRow ends only when the row element itself closes.
			if (path.Equals (RowPath)) {
				if (hasDelimitedPaths) {
					JsonEnumerator keys = ObjectValues.P ();
					while (keys.sd ()) {
						string column = (string)keys.sX ();
						SetValue (column, ObjectValues.E (column).ToString ());
					}
					ObjectValues.Clear ();
				}
				if (path.EndsWith (token)) {
					InRow = false;
					RowPath = "";
				}
				if (InRow || AttributeRow.J () > 0) {
					PendingRows.Add ((object)AttributeRow);
					AttributeRow = new ColumnItem ();
					OpenIndexes.Clear ();
					pendingIndex = false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds a path from rawStartLevel to the current level: "{" levels are skipped, "["
		/// levels add "/Row" (except an innermost array whose parent is not an array), names add
		/// "/name" or "/~empty~", and indexes above 0 add "[n]". The path and text go to the writer
		/// or builder; a repeated close right after an array at this level adds nothing.
		/// </summary>
		private void WriteRaw(string token, bool arrayItem) {
			int level = Reader.W () - 1;
			if (!(token == null || lastLevel == level && lastContainer.Equals (token) && lastIndex >= 0)) {
				rowPathBuilder.U (0);
				for (int i = rawStartLevel; i <= level; i++) {
					if (Reader.V (i).Equals ("{")) {
						continue;
					}
					if (Reader.V (i).Equals ("[")) {
						if (!(i == level && !Reader.V (i - 1).Equals ("["))) {
							rowPathBuilder.sK ("/Row");
						}
					} else {
						rowPathBuilder.sK ("/");
						if (StringUtil.BH (Reader.V (i))) {
							rowPathBuilder.sK ("~empty~");
						} else {
							rowPathBuilder.sK (Reader.V (i));
						}
					}
					if (Reader.a (i) > 0) {
						rowPathBuilder.sK ("[").sK ((object)Reader.a (i)).sK ("]");
					}
				}
				if (this.outputMode == OutputXml) {
					tableWriter.O (rowPathBuilder.ToString (), valueBuilder.ToString ());
				} else if (this.outputMode == OutputJson) {
					// In JSON output an array entry without an index gets "[0]"; a name closing
					// right after its own array or object writes null when no text waits, and
					// top-level names with no text are skipped.
					if (arrayItem) {
						if (!rowPathBuilder.ToString ().EndsWith ("]")) {
							rowPathBuilder.sK ("[0]");
						}
						xpathBuilder.AddPath (rowPathBuilder.ToString (), valueBuilder.ToString ());
					} else if (lastToken.Equals ("]") && lastContainer.Equals (token)) {
						if (!(ValueReady && !(rowPathBuilder.ToString ().IndexOf ('/', 1) > 0))) {
							xpathBuilder.AddPath (rowPathBuilder.ToString () + "[0]", ValueReady ? null : valueBuilder.ToString ());
						}
					} else if (lastToken.Equals ("}") && lastContainer.Equals (token)) {
						if (!(ValueReady && !(rowPathBuilder.ToString ().IndexOf ('/', 1) > 0))) {
							xpathBuilder.AddPath (rowPathBuilder.ToString (), ValueReady ? null : valueBuilder.ToString ());
						}
					} else {
						xpathBuilder.AddPath (rowPathBuilder.ToString (), valueBuilder.ToString ());
					}
				}
			}
			string namePath = NamePathBuilder.ToString ();
			string indexPath = IndexPathBuilder.ToString ();
			// When the raw column itself closes, the captured text becomes its value ("null"
			// becomes a null), the writer is reset and capture ends.
			if (IsCollecting && !arrayItem) {
				if (this.outputMode == OutputXml) {
					if (rawColumnPaths.ContainsKey ((object)namePath)) {
						string raw = tableWriter.ToString ();
						tableWriter.M ();
						SetValue (namePath, raw.Equals ("null") ? null : raw);
						capturingRaw = false;
					} else if (rawColumnPaths.ContainsKey ((object)indexPath)) {
						string raw = tableWriter.ToString ();
						tableWriter.M ();
						SetValue (indexPath, raw.Equals ("null") ? null : raw);
						capturingRaw = false;
					}
				} else if (this.outputMode == OutputJson) {
					if (rawColumnPaths.ContainsKey ((object)namePath)) {
						string raw = xpathBuilder.ToString ();
						xpathBuilder.Reset ();
						SetValue (namePath, raw.Equals ("null") ? null : raw);
						capturingRaw = false;
					} else if (rawColumnPaths.ContainsKey ((object)indexPath)) {
						string raw = xpathBuilder.ToString ();
						xpathBuilder.Reset ();
						SetValue (indexPath, raw.Equals ("null") ? null : raw);
						capturingRaw = false;
					}
				}
			}
		}

		/// <summary>
		/// Cuts each builder back to where the current depth started and refreshes the container
		/// path used by delimited columns.
		/// </summary>
		private void PopLevel() {
			NamePathBuilder.U (NameStarts [depth]);
			if (UsePathNames) {
				PathBuilder.U (PathStarts [depth]);
			}
			if (this.hasWildcardRows) {
				IndexPathBuilder.U (IndexStarts [depth]);
			}
			depth--;
			if (hasDelimitedPaths) {
				currentContainerPath = UsePathNames ? PathBuilder.ToString () : NamePathBuilder.ToString ();
			}
		}

		/// <summary>
		/// Doubles all three stacks together and copies the levels in use, so the same depth stays
		/// valid in each.
		/// </summary>
		private void GrowStacks() {
			int size = PathStarts.Length * 2;
			int[] pathStarts = new int[size];
			int[] nameStarts = new int[size];
			int[] indexStarts = new int[size];
			for (int i = 0; i <= depth; i++) {
				pathStarts [i] = PathStarts [i];
				nameStarts [i] = NameStarts [i];
				indexStarts [i] = IndexStarts [i];
			}
			PathStarts = pathStarts;
			NameStarts = nameStarts;
			IndexStarts = indexStarts;
		}

		public static string Normalize(string path) {
			return ConvertJsonPath (path, false);
		}

		/// <summary>
		/// Only paths starting with "$" are converted; others come back as given.
		/// "$.store.book[0].title" gives "/store/book[0]/title". For "$['a b'].c" the quoted name
		/// becomes the segment "/a b/c", or "/[a b]/c" with quotedAsSegments. Dots inside quotes
		/// stay dots.
		/// </summary>
		public static string ConvertJsonPath(string path, bool quotedAsSegments) {
			if (path.IndexOf ('$') != 0) {
				return path;
			}
			path = StringCutter.SubstringFrom (path, 1);
			SqlTextBuilder result = new SqlTextBuilder ("/");
			bool inQuotes = false;
			char previous = '/';
			for (int i = 0; i < path.Length; i++) {
				char c = path [i];
				if (c == '.') {
					if (inQuotes) {
						result.sK (".");
					} else if (result.S (result.I () - 1) != '/') {
						result.sK ("/");
					}
				} else if (c == '[') {
					if (path [i + 1] != '\'') {
						result.sK ("[");
					} else if (quotedAsSegments) {
						if (result.S (result.I () - 1) != '/') {
							result.sK ("/");
						}
						result.sK ("[");
					} else if (result.S (result.I () - 1) != '/') {
						result.sK ("/");
					}
				} else if (c == '\'') {
					inQuotes = !inQuotes;
				} else if (c == ']') {
					if (!(previous == '\'' && !quotedAsSegments)) {
						result.sK (']');
					}
				} else {
					result.sK (c);
				}
				previous = c;
			}
			return result.ToString ();
		}

		/// <summary>
		/// These events are ignored; names and values are tracked only through ProcessToken,
		/// AppendValue and CloseToken.
		/// </summary>
		public void OnNumberToken(int type, string text) {
		}

		public void OnCommentToken(string text) {
		}

		public void OnNameToken(string text) {
		}

		public void OnStartDocument() {
		}

		public void OnEndDocument() {
		}

		/// <summary>
		/// Forward whole buffers and slices to ParseChunk, which applies the shared error handling.
		/// </summary>
		public void ParseBuffer(char[] buffer) {
			ParseChunk (buffer, 0, buffer.Length);
		}

		public void ParseSegment(char[] buffer, int offset, int count) {
			ParseChunk (buffer, offset, count);
		}

		public void OnEndOfInput() {
		}

		/// <summary>
		/// Ends parsing by adding the last row and emitting all rows.
		/// </summary>
		public void Finish() {
			FlushRow ();
		}

		// The handler calls arrive under IJsonHandler's names.
		void IJsonHandler.Write(char[] buffer) {
			ParseBuffer (buffer);
		}

		void IJsonHandler.WriteBuffer(char[] buffer, int offset, int length) {
			ParseSegment (buffer, offset, length);
		}

		/// <summary>
		/// Flush only reaches the empty end-of-input handler, so rows are emitted on Close, not on
		/// Flush.
		/// </summary>
		void IJsonHandler.Flush() {
			OnEndOfInput ();
		}

		void IJsonHandler.Close() {
			Finish ();
		}
	}
}
