/*
 * Turns a stream of JSON text into rows: WriteChars feeds each chunk to JsonTokenReader, and the
 * callbacks ProcessToken, SetCurrentValue and ProcessEndToken keep PathBuilder in step with the
 * current JSON path. Two ValueWriter buffers share the work: while SkipRows is false, PathWriter
 * gathers the names found at RootPath as columns under CurrentPath, and once SkipRows is set,
 * RowWriter gathers values under ArrayPath. Nested objects or arrays inside a row are collected by
 * the ParseState in state and written as one value when they close. Finished rows are built
 * through JsonWriter and handed to ResultSink, or emitted directly when there is no sink.
 */
using System;

namespace ProviderMetadata
{
    internal class JsonStreamHandler : JsonTokenHelper, IJsonHandler, IJsonEvents
    {
        /// <summary>
        /// Column names discovered at RootPath, in the order they were found; EmitValue appends to
        /// this list, and once SkipRows is set ColumnIndex indexes into it.
        /// </summary>
        protected internal CachedList<string> ColumnNames = null;

        /// <summary>
        /// Path whose object supplies the column list; when a scalar ends exactly here while no
        /// columns are known, ProcessEndToken moves it up one level.
        /// </summary>
        protected internal string CurrentPath = null;

        /// <summary>
        /// Member names at this path are recorded as column names by EmitValue; when it is empty,
        /// closing the PathWriter section always switches to data rows.
        /// </summary>
        protected internal string RootPath = null;

        /// <summary>
        /// Path of the array whose elements become data rows; ProcessToken starts RowWriter when a
        /// container's path equals it, after ResolveArrayPath for nested input.
        /// </summary>
        protected internal string ArrayPath = null;

        /// <summary>
        /// When set, nested values are written under this name, and a closing '}' writes a null for
        /// the next column instead of ending the row.
        /// </summary>
        protected internal string ParentRowName = null;

        /// <summary>
        /// Maps JSON paths to output column names; EmitValue checks it before any positional
        /// handling.
        /// </summary>
        protected internal ArgumentDictionary ColumnMapping = null;

        /// <summary>
        /// Replaces discovered column names when UseAliases is true; an alias takes precedence over
        /// columnPrefix.
        /// </summary>
        protected internal ArgumentDictionary ColumnAliases = null;

        private string pathColumnName = null;

        private string columnPrefix = null;

        protected internal bool IgnoreCase = false;

        protected internal ValueWriter PathWriter = new ValueWriter();

        protected internal ValueWriter RowWriter = new ValueWriter();

        protected internal string CurrentValue = null;

        /// <summary>
        /// Collects a nested object or array inside a row; while it is non-empty, scalar end tokens
        /// are added to it and EmitValue refuses plain values until it is complete.
        /// </summary>
        private ParseState state = null;

        /// <summary>
        /// Last value text seen while state is collecting, used as the member name for the next
        /// scalar added to state; it is cleared after every end token.
        /// </summary>
        private string pendingName = null;

        protected internal PathBuilder PathBuilder = new PathBuilder();

        protected internal bool HasColumnMapping = false;

        protected internal bool UseAliases = true;

        /// <summary>
        /// Starts at DefaultOffset and becomes RowModeFlag when a row starts at ArrayPath while
        /// SkipRows is set, and nothing in this class sets it back; with RowModeFlag, EmitDataRows
        /// builds a column-index map for each row.
        /// </summary>
        private int rowMode = DefaultOffset;

        internal bool SkipRows = false;

        /// <summary>
        /// Position of the current value within the row: -1 before the first column, advanced as
        /// values end, and reset to -1 when a row is popped.
        /// </summary>
        internal int ColumnIndex = -1;

        /// <summary>
        /// Reader depth of the array that holds the current row, used through CountAt to bound the
        /// null padding for ParentRowName.
        /// </summary>
        internal int ArrayIndex = 0;

        internal bool IsNested = true;

        /// <summary>
        /// Cache from container paths to ArrayPath, filled by ResolveArrayPath for paths that
        /// matched.
        /// </summary>
        protected internal ArgumentDictionary PathAliases = new ArgumentDictionary();

        /// <summary>
        /// Set when an array opens inside an active row and cleared by later tokens; if a row end
        /// still sees it set, RowWriter moves to a new row.
        /// </summary>
        protected internal bool RowPending = true;

        protected internal ExecutionHandle JsonWriter = null;

        protected internal JsonTokenReader JsonReader = new JsonTokenReader();

        protected internal IResultSink ResultSink = null;

        protected internal bool IsObjectStart = false;

        protected internal bool IsArrayStart = false;

        public static string DefaultColumnName = "columnname";

        /// <summary>
        /// Each chunk is parsed as soon as it arrives; a parser message containing "Invalid JSON"
        /// becomes a localized error with code 500, and any other failure is rethrown as a
        /// DataAccessException with code 500 and the original message.
        /// </summary>
        public void WriteChars(char[] buffer, int offset, int length)
        {
            this.ResetTokens();
            this.ResetError();
            try
            {
                this.JsonReader.Feed(buffer, offset, length);
            }
            catch (Exception ex)
            {
                bool invalidJson = StringUtil.GetMessage(ex).Contains("Invalid JSON");
                if (invalidJson)
                {
                    throw JsonErrorFactory.CreateException("500", "{0} Expected json, but could not parse the response.", new object[] { StringUtil.GetMessage(ex) });
                }
                else
                {
                    throw new DataAccessException("500", StringUtil.GetMessage(ex));
                }
            }
        }

        public void FinishRows()
        {
            this.RowWriter.Finish();
            this.ResetTokens();
        }

        /// <summary>
        /// HasColumnMapping is true only for a non-null, non-empty dictionary, so with an empty
        /// mapping EmitValue skips the lookup, even though MapColumns still runs.
        /// </summary>
        public virtual void SetColumns(ArgumentDictionary columns)
        {
            this.ColumnMapping = this.MapColumns(columns, this.LowerCaseKeys, this.IgnoreCase);
            this.HasColumnMapping = columns != null && columns.Count() > 0;
        }

        public virtual void SetCurrentValue(string value)
        {
            // The callbacks store an exception in Error instead of throwing it, and they do
            // nothing while Error is set.
            bool test = this.Error == null;
            if (!test)
            {
                return;
            }

            try
            {
                // Token type 5 stores null, type 2 is unescaped, and any other type keeps its raw
                // text.
                test = this.JsonReader.TokenType() == 5;
                if (test)
                {
                    this.CurrentValue = null;
                }
                else
                {
                    test = this.JsonReader.TokenType() == 2;
                    if (test)
                    {
                        this.CurrentValue = StringUtil.Unescape(value, true);
                    }
                    else
                    {
                        this.CurrentValue = value;
                    }
                }
                // While state is collecting a nested value, the same text is kept in pendingName
                // so that the next end token can use it as a member name.
                test = this.state.IsEmpty();
                if (!test)
                {
                    this.pendingName = value;
                }
                this.RowPending = false;
            }
            catch (Exception ex)
            {
                this.Error = ex;
            }
        }

        /// <summary>
        /// Handles a start token or a member name. Names are pushed onto PathBuilder. For '{' or
        /// '[', pending path rows or data rows are flushed first; then the container's path decides
        /// whether PathWriter starts (the path equals CurrentPath and SkipRows is false) or
        /// RowWriter starts (its resolved form equals ArrayPath).
        /// </summary>
        public virtual void ProcessToken(string token)
        {
            bool test = this.Error == null;
            if (!test)
            {
                return;
            }
            this.RowPending = false;
            try
            {
                this.IsObjectStart = false;
                this.IsArrayStart = false;

                test = token.Equals("{");
                if (test)
                {
                    this.IsObjectStart = true;
                }
                else
                {
                    test = token.Equals("[");
                    if (test)
                    {
                        this.IsArrayStart = true;
                    }
                    else
                    {
                        this.PathBuilder.Push(token);
                    }
                }

                test = !this.IsObjectStart && !this.IsArrayStart;
                if (!test)
                {
                    // With PathWriter idle and SkipRows false, queued column rows go out;
                    // otherwise any completed data rows go out once RowWriter is idle.
                    test = this.PathWriter.IsActive() || this.SkipRows;
                    if (!test)
                    {
                        this.EmitPathRows();
                    }
                    else
                    {
                        test = this.RowWriter.IsActive();
                        if (!test)
                        {
                            this.EmitDataRows();
                        }
                    }
                    string path = this.PathBuilder.ToString();
                    test = this.SkipRows || !PathBuilder.PathEquals(this.CurrentPath, path);
                    if (!test)
                    {
                        this.PathWriter.Start(path);
                    }
                    else
                    {
                        test = !this.IsNested;
                        if (!test)
                        {
                            // For nested input, the path is replaced by its ArrayPath alias, or by
                            // an empty string when it does not match, before it is compared with
                            // ArrayPath.
                            path = this.ResolveArrayPath(path);
                        }
                        test = !PathBuilder.PathEquals(this.ArrayPath, path);
                        if (!test)
                        {
                            this.RowWriter.Start(path);
                            // Example: a row that opens with '{' at reader depth 3 gives
                            // ArrayIndex 3-1-1 = 1, while one that opens with '[' at depth 3 gives
                            // 2.
                            this.ArrayIndex = this.JsonReader.Depth() - 1;
                            test = !this.IsObjectStart;
                            if (!test)
                            {
                                this.ArrayIndex--;
                            }
                            // Collection of a nested value begins when state is idle and IsInArray
                            // reports an array at the level just above this one; ColumnIndex
                            // advances for the collected value.
                            test = !this.state.IsEmpty() || !JsonTokenHelper.IsInArray(this.JsonReader, this.JsonReader.Depth() - 1);
                            if (!test)
                            {
                                this.state.Begin(path);
                                this.ColumnIndex++;
                            }
                            test = !this.SkipRows;
                            if (!test)
                            {
                                this.rowMode = RowModeFlag;
                            }
                        }
                    }
                    test = !this.IsArrayStart || !this.RowWriter.IsActive();
                    if (!test)
                    {
                        this.RowPending = true;
                    }
                    // Containers opened while state is collecting are reported to it, so that each
                    // later CloseArray or CloseObject in ProcessEndToken has a matching open.
                    test = this.state.IsEmpty();
                    if (!test)
                    {
                        test = !this.IsArrayStart;
                        if (!test)
                        {
                            this.state.OpenArray(this.JsonReader.TokenAt(this.JsonReader.Depth() - 2));
                        }
                        else
                        {
                            test = !this.IsObjectStart;
                            if (!test)
                            {
                                this.state.OpenObject(this.JsonReader.TokenAt(this.JsonReader.Depth() - 2));
                            }
                        }
                    }
                }
                // Clearing CurrentValue keeps an earlier scalar from reaching TryEmitValue after a
                // container start.
                this.CurrentValue = null;
            }
            catch (Exception ex)
            {
                this.Error = ex;
            }
        }

        /// <summary>
        /// Handles the end of a value or a container. It first feeds state if a nested value is
        /// being collected, returning early once that value is complete and written. Then it closes
        /// the PathWriter or RowWriter section for '}', ']' or top-level tokens, or else emits a
        /// scalar at the current path.
        /// </summary>
        public virtual void ProcessEndToken(string token)
        {
            bool test = this.Error == null;
            if (!test)
            {
                return;
            }
            bool emptyToken = false;
            // depth is the level the ending token sits at; 0 means the top-level value is closing,
            // which flushes data rows and pops the last path segment.
            int depth = this.JsonReader.Depth() - 1;
            try
            {
                test = this.state.IsEmpty();
                if (!test)
                {
                    test = !token.Equals("]");
                    if (!test)
                    {
                        this.state.CloseArray();
                        test = !this.state.IsComplete();
                        if (!test)
                        {
                            // A completed nested value is written as one value at the path state
                            // recorded, and the rest of the end-token handling is skipped.
                            this.EmitValue(this.state.Path(), this.state.Value());
                            this.state.Reset();

                            return;
                        }
                    }
                    else
                    {
                        test = !token.Equals("}");
                        if (!test)
                        {
                            this.state.CloseObject();
                            test = !this.state.IsComplete();
                            if (!test)
                            {
                                this.EmitValue(this.state.Path(), this.state.Value());
                                this.state.Reset();

                                return;
                            }
                        }
                        else
                        {
                            // Empty tokens and token types 0 and 1 are not added as member values;
                            // scalars are added under pendingName until state is complete.
                            test = StringUtil.IsNullOrEmpty(token) || this.JsonReader.TokenType() == 0 || this.JsonReader.TokenType() == 1;
                            if (!test)
                            {
                                test = this.state.IsComplete();
                                if (!test)
                                {
                                    this.state.AddValue(token, this.pendingName);
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                this.Error = ex;
            }
            finally
            {
                // pendingName is cleared even on the early returns above, so a name never carries
                // over to the next value.
                this.pendingName = null;
            }

            string path = this.PathBuilder.ToString();

            test = !token.Equals("}") && !token.Equals("]") && depth != 0;
            if (!test)
            {
                try
                {
                    // Closing the PathWriter section flushes its rows; when RootPath is empty or
                    // equals CurrentPath, the column list is final and SkipRows switches the
                    // handler to data rows.
                    test = !this.PathWriter.IsActive() || !PathBuilder.PathEquals(path, this.PathWriter.CurrentPath());
                    if (!test)
                    {
                        this.PathWriter.Pop();
                        this.EmitPathRows();
                        test = !StringUtil.IsNullOrEmpty(this.RootPath) && !PathBuilder.PathEquals(this.RootPath, this.CurrentPath);
                        if (!test)
                        {
                            this.SkipRows = true;
                        }
                    }
                    else
                    {
                        // The row section closes when RowWriter's path equals this path or, for
                        // nested input, starts with this path followed by "/" and ArraySuffix.
                        test = !this.RowWriter.IsActive() || (!this.IsNested || !StringUtil.StartsWith(this.RowWriter.CurrentPath(), path + "/" + JsonTokenHelper.ArraySuffix, true)) && !PathBuilder.PathEquals(this.RowWriter.CurrentPath(), path);
                        if (!test)
                        {
                            // Without ParentRowName, or for ']', the row ends: RowWriter pops,
                            // ColumnIndex goes back to -1, and a row that is still pending moves
                            // RowWriter to the next row while the array at depth is not closed.
                            test = !StringUtil.IsNullOrEmpty(this.ParentRowName) && token.Equals("}");
                            if (!test)
                            {
                                this.RowWriter.Pop();
                                this.ColumnIndex = -1;
                                test = !this.RowPending || this.RowWriter.IsActive() || !this.RowWriter.HasRow() || JsonTokenHelper.IsArrayClosed(this.JsonReader, depth);
                                if (!test)
                                {
                                    this.RowWriter.NextRow();
                                }
                            }
                            else
                            {
                                // With ParentRowName and '}', the row stays open and one null is
                                // written under ParentRowName while ColumnIndex is below
                                // CountAt(ArrayIndex); for example, ColumnIndex 1 with a count of
                                // 3 writes a null at column 2.
                                test = this.ColumnIndex >= this.JsonReader.CountAt(this.ArrayIndex);
                                if (!test)
                                {
                                    this.ColumnIndex++;
                                    this.EmitValue(this.ParentRowName, null);
                                }
                            }
                        }
                        else
                        {
                            test = !this.PathWriter.HasRow();
                            if (!test)
                            {
                                this.EmitPathRows();
                            }
                        }

                    }
                    this.RowPending = false;
                    test = !(depth == 0);
                    if (!test)
                    {
                        this.EmitDataRows();
                        this.PathBuilder.Pop();
                    }

                }
                catch (Exception ex)
                {
                    this.Error = ex;
                }

            }
            else
            {
                // An empty scalar token either restarts PathWriter at the same path after flushing
                // it, or advances ColumnIndex past one column of an active row.
                test = !StringUtil.IsNullOrEmpty(token);
                if (!test)
                {
                    emptyToken = true;
                    test = !this.PathWriter.IsActive() || !PathBuilder.PathEquals(path, this.PathWriter.CurrentPath());
                    if (!test)
                    {
                        try
                        {
                            this.PathWriter.Pop();
                            this.EmitPathRows();
                            this.PathWriter.Start(path);
                        }
                        catch (Exception ex)
                        {
                            this.Error = ex;
                        }

                    }
                    else
                    {
                        test = !this.RowWriter.IsActive();
                        if (!test)
                        {
                            this.ColumnIndex++;
                        }
                    }

                }
                else
                {
                    test = !this.RowWriter.IsActive() || StringUtil.IsNullOrEmpty(this.ParentRowName);
                    if (!test)
                    {
                        // With ParentRowName set, a scalar counts as a column only when it ends at
                        // ParentRowName or, for nested input, at a path that ParentRowName starts
                        // with; any other scalar only pops its path segment and is not written.
                        test = !this.IsNested || !StringUtil.StartsWith(this.ParentRowName, path, true);
                        if (!test)
                        {
                            this.ColumnIndex++;
                        }
                        else
                        {
                            test = !PathBuilder.PathEquals(this.ParentRowName, path);
                            if (!test)
                            {
                                this.ColumnIndex++;
                            }
                            else
                            {
                                this.PathBuilder.Pop();

                                return;
                            }
                        }
                    }
                }
                // A scalar ending exactly at CurrentPath while PathWriter is idle and no columns
                // are known cuts CurrentPath at its last '/' and restarts PathWriter there; in any
                // other such case data rows begin.
                test = this.SkipRows || emptyToken || !PathBuilder.PathEquals(path, this.CurrentPath);
                if (!test)
                {
                    test = this.PathWriter.IsActive() || this.ColumnNames.Count() != 0;
                    if (!test)
                    {
                        this.CurrentPath = StringCutter.Cut(this.CurrentPath, 0, this.CurrentPath.LastIndexOf('/'));
                        this.PathWriter.Start(this.CurrentPath);
                    }
                    else
                    {
                        this.SkipRows = true;
                    }
                }
                // End tokens of type 0 or 1 only pop the path; scalars go through TryEmitValue,
                // and a value that is written also resets a collecting state.
                test = emptyToken || this.JsonReader.TokenType() != 1 && this.JsonReader.TokenType() != 0;
                if (!test)
                {
                    this.PathBuilder.Pop();
                }
                else
                {
                    try
                    {
                        bool emitted = this.TryEmitValue();
                        test = !emitted || this.state.IsEmpty();
                        if (!test)
                        {
                            this.state.Reset();
                        }
                    }
                    catch (Exception ex)
                    {
                        this.Error = ex;
                    }

                    this.CurrentValue = null;
                    // An empty token whose enclosing token at depth is '[' keeps its path segment;
                    // every other scalar pops it.
                    test = emptyToken && this.JsonReader.TokenAt(depth).Equals("[");
                    if (!test)
                    {
                        this.PathBuilder.Pop();
                    }
                }
            }

        }

        public void OnRawValue(int type, string value)
        {
        }

        public void OnStringToken(string token)
        {
        }

        public void OnNameToken(string token)
        {
        }

        public void OnEndStream()
        {
        }

        public void OnStartStream()
        {
        }

        protected internal virtual bool TryEmitValue()
        {
            bool emitted = this.EmitValue(this.PathBuilder.ToString(), this.CurrentValue);
            return emitted;
        }

        /// <summary>
        /// Returns whether the value was written. While PathWriter is active, a value at RootPath
        /// is treated as a column name; with RowWriter active, a mapped path wins, and otherwise
        /// the value is written by ColumnIndex.
        /// </summary>
        protected internal virtual bool EmitValue(string path, string value)
        {
            bool test = this.PathWriter.IsActive();
            if (test)
            {
                test = !PathBuilder.PathEquals(this.RootPath, path);
                if (!test)
                {
                    // The column name comes from CurrentValue, not from value; an alias replaces
                    // it outright, and only names without an alias get columnPrefix, so prefix p
                    // and name id give p:id.
                    string columnName = this.CurrentValue;

                    test = this.UseAliases && this.ColumnAliases.ContainsKey(columnName);
                    if (test)
                    {
                        columnName = (string)this.ColumnAliases.Get(columnName);
                    }
                    else
                    {
                        test = StringUtil.IsNullOrEmpty(this.columnPrefix);
                        if (!test)
                        {
                            columnName = this.columnPrefix + ":" + columnName;
                        }
                    }
                    this.ColumnNames.Add(columnName);
                    this.PathWriter.WriteColumn(path, this.pathColumnName, columnName);
                    return true;
                }
                else
                {
                    this.PathWriter.WriteValue(path, value);
                    return true;
                }
            }
            else
            {

                test = this.HasColumnMapping && this.ColumnMapping.ContainsKey(path);
                if (test)
                {
                    this.RowWriter.WriteColumn(path, (string)this.ColumnMapping.Get(path), value);
                    return true;
                }
                else
                {
                    // Returns false while state is partway through a nested value, so
                    // ProcessEndToken does not reset state for a scalar that was not written.
                    test = this.RowWriter.IsActive() && (this.state.IsEmpty() || this.state.IsComplete());
                    if (!test)
                    {
                        return false;
                    }
                    else
                    {
                        test = this.SkipRows;
                        if (!test)
                        {
                            // Before data rows start, values are keyed by path and position, so
                            // path p at ColumnIndex 2 is written as p[2].
                            this.RowWriter.WriteValue(path + "[" + this.ColumnIndex + "]", value);
                        }
                        else
                        {
                            // Once SkipRows is set, ColumnIndex must point into ColumnNames; an
                            // index of -1, or one equal to the count, throws instead of writing.
                            test = this.ColumnIndex < 0 || this.ColumnIndex >= this.ColumnNames.Count();
                            if (test)
                            {
                                throw new DataAccessException("JsonStreamRow", "Invalid column index (" + this.ColumnIndex + ") for the identified columns (size = " + this.ColumnNames.Count() + ").");
                            }
                            else
                            {
                                // Nested values are grouped under ParentRowName when it is set,
                                // instead of under their own path.
                                test = !this.IsNested || StringUtil.IsNullOrEmpty(this.ParentRowName);
                                if (!test)
                                {
                                    this.RowWriter.WriteColumn(this.ParentRowName + "[" + this.ColumnIndex + "]", this.ColumnNames.Get(this.ColumnIndex), value);
                                }
                                else
                                {
                                    this.RowWriter.WriteColumn(path + "[" + this.ColumnIndex + "]", this.ColumnNames.Get(this.ColumnIndex), value);
                                }
                            }
                        }
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Drains every pending PathWriter row into a new JsonWriter row marked ready, then passes
        /// it to ResultSink.OnPathRow, or emits it through JsonWriter when no sink is set.
        /// </summary>
        private void EmitPathRows()
        {
            while (this.PathWriter.HasRow())
            {
                ConnectionSettings row = this.JsonWriter.NewRow();
                row.SetReady(true);
                row.SetValues(this.PathWriter.NextRow());
                row.SetColumns(this.PathWriter.Columns());
                bool test = this.ResultSink == null;
                if (!test)
                {
                    this.ResultSink.OnPathRow(this.JsonWriter);
                }
                else
                {
                    this.JsonWriter.Emit();
                }
            }
        }

        /// <summary>
        /// Does nothing until SkipRows is set; after that it drains RowWriter the same way, through
        /// ResultSink.OnDataRow.
        /// </summary>
        private void EmitDataRows()
        {
            if (this.SkipRows)
            {
                while (this.RowWriter.HasRow())
                {
                    ConnectionSettings row = this.JsonWriter.NewRow();
                    row.SetReady(true);
                    row.SetValues(this.RowWriter.NextRow());
                    bool test = this.rowMode == RowModeFlag;
                    if (test)
                    {
                        // In RowModeFlag mode each discovered column name maps to its position, so
                        // names id and name give id=0 and name=1; mapped columns are added from
                        // RowWriter's own column table only when RowWriter knows more columns than
                        // were discovered, lower-cased under LowerCaseKeys.
                        ArgumentDictionary indexes = new ArgumentDictionary();
                        for (int i = 0; i < this.ColumnNames.Count(); i++)
                        {
                            indexes.Set(this.ColumnNames.Get(i), i);
                        }
                        test = this.HasColumnMapping && this.RowWriter.Columns().Count() > this.ColumnNames.Count();
                        if (test)
                        {
                            JsonEnumerator keys = this.ColumnMapping.GetKeys();
                            while (keys.MoveNext())
                            {
                                string key = (string)keys.Current();
                                string column = this.LowerCaseKeys ? ((string)this.ColumnMapping.Get(key)).ToLower() : (string)this.ColumnMapping.Get(key);
                                test = this.RowWriter.Columns().ContainsKey(column);
                                if (test)
                                {
                                    indexes.Set(column, (int)this.RowWriter.Columns().Get(column));
                                }
                            }
                        }
                        row.SetColumns(indexes);
                        this.RowWriter.SetColumnIndexes(indexes);
                    }
                    row.SetColumns(this.RowWriter.Columns());
                    test = this.ResultSink == null;
                    if (!test)
                    {
                        this.ResultSink.OnDataRow(this.JsonWriter);
                    }
                    else
                    {
                        this.JsonWriter.Emit();
                    }
                }
            }
        }

        /// <summary>
        /// Maps a container path to ArrayPath when ArrayPath starts with it, unless ArrayPath ends
        /// with ArraySuffix and PathMatches rejects the pair; matches are cached in PathAliases,
        /// and misses return an empty string without being cached.
        /// </summary>
        private string ResolveArrayPath(string path)
        {
            string result;
            bool test = this.PathAliases.ContainsKey(path);
            if (!test)
            {
                test = !StringUtil.StartsWith(this.ArrayPath, path, true);
                if (!test)
                {
                    test = this.ArrayPath.EndsWith(JsonTokenHelper.ArraySuffix) && !PathBuilder.PathMatches(path, this.ArrayPath, this.IgnoreCase);
                    if (!test)
                    {
                        this.PathAliases.Set(path, this.ArrayPath);
                        result = this.ArrayPath;

                    }
                    else
                    {
                        result = "";

                    }
                }
                else
                {
                    result = "";

                }
            }
            else
            {
                result = (string)this.PathAliases.Get(path);

            }
            return result;
        }

        public void Write(char[] buffer)
        {
            this.WriteChars(buffer, 0, buffer.Length);
        }

        public void WriteBuffer(char[] buffer, int offset, int length)
        {
            this.WriteChars(buffer, offset, length);
        }

        /// <summary>
        /// Flush has nothing to do, because WriteChars hands each chunk to the reader as soon as it
        /// arrives.
        /// </summary>
        public void Flush()
        {
        }

        public void Close()
        {
            this.FinishRows();
        }

        /// <summary>
        /// DefaultOffset and RowModeFlag are the two rowMode values this class uses.
        /// </summary>
        public static int DefaultOffset = 0;

        public static int RowModeFlag = 1;
    }
}
