/*
 * Runs the query behind one table of a larger statement and feeds its rows to the
 * ResultSetReaderBase machinery. ExecutePushedQuery picks a query by table kind (pivot, nested
 * join, table-valued function, sub-query or plain table). It sends composed select, union and
 * slice statements to ExecuteQueryStatement and everything else to ExecuteTableQuery.
 * ExecuteTableQuery may answer with a dummy, VALUES, metadata-only, sliced or vertically sliced
 * result before pushing the parsed select to a data access. The canRead flag gates reading:
 * RewindToFirstRow or a successful AdvancePage must set it before ReadRow returns rows, and
 * ReadRow clears it once the result set runs out.
 */
using EvdeFen.Sql;

namespace DevOpsConnector
{
    class PushedQueryReader : ResultSetReaderBase<EvdeFen.Sql.IResultSet>
    {
        /// <summary>
        /// Default data access for pushed queries; ExecuteTableQuery swaps it for the context's
        /// data access on left semi joins, but sliced and mocked-query execution always use this
        /// one.
        /// </summary>
        private EvdeFen.Sql.IDataAccess dataAccess;
        private ConnectionContext context;
        /// <summary>
        /// Passed to every xl call and also selects the data access in ExecuteTableQuery.
        /// </summary>
        private bool isSemiJoin;
        /// <summary>
        /// Read once from the connection option UseRSBTime (default false) and handed to every
        /// RowValue built in ReadRow.
        /// </summary>
        private bool useRsbTime;

        /// <summary>
        /// Starts false, so ReadRow returns null until RewindToFirstRow or a successful AdvancePage
        /// enables it.
        /// </summary>
        private bool canRead = false;

        internal PushedQueryReader(EvdeFen.Sql.IDataAccess dataAccess, ConnectionContext context, EvdeFen.Sql.SqlTable table, EvdeFen.Sql.JoinType joinType, ExecutionContext2 executionContext)
            : base(table, joinType, executionContext)
        {
            this.dataAccess = dataAccess;
            this.context = context;
            this.isSemiJoin = (joinType == EvdeFen.Sql.JoinType.LEFT_SEMI);
            // The option is read only here, so later changes to the connection setting do not
            // reach an existing reader.
            this.useRsbTime = context.GetConnection().xV(EvdeFen.Sql.DbOptions.UseRSBTime, false);
        }

        protected override EvdeFen.Sql.ColumnInfo[] ReadMetadata(EvdeFen.Sql.IResultSet resultSet, CommandContext command)
        {
            EvdeFen.Sql.ColumnInfo[] meta;
            meta = resultSet.GetMetadata();
            return meta;
        }

        protected override void CloseResultSet(EvdeFen.Sql.IResultSet resultSet)
        {
            if (null != resultSet)
                resultSet.Close();
        }

        protected override EvdeFen.Sql.IResultSet ExecutePushedQuery(CommandContext command, EvdeFen.Sql.SqlTable table, EvdeFen.Sql.ColumnInfo[] columns, ReaderRequest request, int behavior)
        {
            // The text is built only when tracing is on; each branch below may replace this
            // default with its own description.
            string message = (ExecutionModel.TraceEnabled ? "Composing query to push into '" + dataAccess + "'" : "");

            bool pushingJoin = false;

            EvdeFen.Sql.SqlQueryStatement query = null;
            // Branch order matters: a pivot wins over a nested join, a table-valued function or a
            // sub-query on the same table.
            if (null != table.GetPivot())
            {
                // Only the first parser's select is used. If xj returns null, query becomes null
                // and the table falls through to ExecuteTableQuery.
                query = command.xl(this.isSemiJoin, table, context.GetConnection())[0].GetSelect();
                // GetPivotColumnNames may itself call ExecutePushedQuery in schema-only mode to
                // learn the source columns.
                if (null != (query = command.xj(query, table, GetPivotColumnNames(query.GetColumns(), table, command, columns, request))))
                    if (ExecutionModel.TraceEnabled)
                        message = "*** Construct and execute internal " + (EvdeFen.Sql.PIVOTType.PIVOT == table.GetPivot().GetType() ? "pivot" : "unpivot") + " query ***\n\t" + query;
            }
            else if (null != table.GetNestedJoin())
            {
                string tableName = table.GetName();
                // A table name with this fixed prefix leaves query null, so the join is pushed
                // through ExecuteTableQuery instead of being composed here.
                if (!StringHelpers.IsNullOrEmpty(tableName) && tableName.StartsWith("mj1234567890"))
                {
                    pushingJoin = true;
                }
                else
                    query = command.xl(this.isSemiJoin, table, context.GetConnection())[0].GetSelect();
                if (ExecutionModel.TraceEnabled)
                    message = pushingJoin ? "*** Pushing join ***" : "*** Executing nested join ***";
            }
            else if (table.IsFunctionValueTable())
            {
                // Query stays null, so the table-valued function runs through ExecuteTableQuery.
                if (ExecutionModel.TraceEnabled)
                    message = "*** Executing TVF-query ***";
            }
            else
            {
                // A plain table has no query, which also routes it to ExecuteTableQuery.
                query = table.GetQuery();
                if (null != query)
                {
                    if (ExecutionModel.TraceEnabled)
                        message = "*** Executing sub-query ***\n\t" + query;
                    // Wi runs before WB is asked; a true WB switches this execution to schema-only
                    // (behavior 2) even if the caller asked for rows.
                    if (behavior != 2)
                    {
                        command.Wi(table);
                        if (command.WB(table))
                        {
                            behavior = 2;
                            if (ExecutionModel.TraceEnabled)
                                message = "*** Executing sub-query (schema-only detected) ***\n\t" + query;
                        }
                    }
                }
            }

            EvdeFen.Sql.IResultSet result = null;
            System.Exception error = null;

            try
            {
                ExecutionModel.TraceEnter(message);

                // Only select, union-select and slice statements go through ExecuteQueryStatement;
                // a null query or any other statement type runs through ExecuteTableQuery with the
                // original table.
                result = (null != query &&
                    (query is EvdeFen.Sql.SqlSelectStatement || query is EvdeFen.Sql.SqlSelectUnionStatement || query is SliceStatement))
                    ? ExecuteQueryStatement(query, request, behavior, command)
                    : ExecuteTableQuery(table, command, behavior);
            }
            catch (System.Exception ex)
            {
                // The exception is kept so TraceExit can report it, and a bare throw rethrows it
                // with its stack intact.
                error = ex;
                throw;
            }
            finally
            {
                // Runs on success and failure alike; on failure result is still null.
                ExecutionModel.TraceExit(error, result);
            }

            return result;
        }
        /// <summary>
        /// Returns the source column names a pivot or unpivot needs, or null when none are needed.
        /// PIVOT always needs them; UNPIVOT needs them only when its select list has a wildcard.
        /// Names keep their case, and their order follows the source metadata.
        /// </summary>
        private string[] GetPivotColumnNames(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> selectColumns,
            EvdeFen.Sql.SqlTable table, CommandContext command, EvdeFen.Sql.ColumnInfo[] columns, ReaderRequest request)
        {
            bool needColumns = (table.GetPivot().GetType() == EvdeFen.Sql.PIVOTType.PIVOT);
            if (!needColumns)
            {
                using (EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> columnEnum = selectColumns.GetEnumerator())
                {
                    while (columnEnum.MoveNext())
                    {
                        // A wildcard counts whether it is a SqlWildcardColumn or a column
                        // literally named "*".
                        if (columnEnum.Current is EvdeFen.Sql.SqlWildcardColumn || StringHelpers.EqualsIgnoreCase(columnEnum.Current.GetColumnName(), "*"))
                        {
                            needColumns = true;
                            break;
                        }
                    }
                }
            }

            EvdeFen.Sql.ColumnInfo[] sourceColumns = null;
            if (needColumns)
            {
                // A source table is answered from the connection's column list. Any other table is
                // run again without its pivot in schema-only mode, and only its metadata is kept.
                if (table.IsSourceTable())
                    sourceColumns = context.GetConnection().GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
                else
                {
                    // Copies every part of the table except the pivot, passed as null, so the
                    // nested ExecutePushedQuery call takes a non-pivot branch instead of coming
                    // back here.
                    EvdeFen.Sql.SqlTable unpivotedTable = new EvdeFen.Sql.SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName(),
                        table.GetAlias(), table.GetJoin(), table.GetNestedJoin(), table.GetQuery(),
                        table.GetTableValueFunction(), table.GetCrossApply(), null);
                    EvdeFen.Sql.IResultSet schemaResult = ExecutePushedQuery(command, unpivotedTable, columns, request, 2);
                    sourceColumns = schemaResult.GetMetadata();
                    // The schema-only result is closed at once because only its metadata was
                    // wanted.
                    schemaResult.Close();
                }
            }

            if (sourceColumns == null) return null;

            string[] names = new string[sourceColumns.Length];
            System.Collections.Generic.HashSet<string> seenNames = new System.Collections.Generic.HashSet<string>();
            for (int index = 0; index < sourceColumns.Length; index++)
            {
                EvdeFen.Sql.ColumnInfo column = sourceColumns[index];
                // An alias wins over the column name; a column named amt with alias Amount yields
                // Amount.
                string name = (StringHelpers.IsNullOrEmpty(column.GetColumnAlias()) ? column.GetColumnName() :
                    column.GetColumnAlias());
                // Lowercasing makes the duplicate check case-insensitive: Amount and AMOUNT
                // collide, and the second goes to IdentifierChecks.X with a table built from the
                // pivot alias.
                string lowerName = name.ToLower();
                if (seenNames.Contains(lowerName))
                {
                    IdentifierChecks.X(name, new EvdeFen.Sql.SqlTable(table.GetPivot().GetAlias()));
                }
                seenNames.Add(lowerName);
                names[index] = name;
            }
            return names;
        }
        /// <summary>
        /// Tries the cheapest answers first: dummy and VALUES tables are served locally, before any
        /// parser or connection work. Then come the metadata-only, sliced, vertically sliced and
        /// direct execution paths, in that order.
        /// </summary>
        private EvdeFen.Sql.IResultSet ExecuteTableQuery(EvdeFen.Sql.SqlTable table, CommandContext command, int behavior)
        {
            if (DummyResultSet.IsDummyTable(table))
                return DummyResultSet.CreateDummy();

            if (ValuesResultSet.IsValuesDerivedTable(table))
                return ValuesResultSet.Create(table.GetTableValueFunction());

            DataConnection connection = context.GetConnection();
            EvdeFen.Sql.SqlParser[] parsers = command.xl(this.isSemiJoin, table, connection);

            // When WB holds, a source table sends no query at all and gets its columns from the
            // connection, while a derived table is still executed but forced to schema-only.
            if (command.WB(table))
            {
                if (table.IsSourceTable())
                {
                    if (ExecutionModel.TraceEnabled)
                    {
                        // More than one parser means the table is sliced, so no single select is
                        // traced.
                        string suppressedMessage = parsers.Length > 1 ? "!!! Sliced pushed query suppressed because the empty resultset is expected. Metadata request only !!!" :
                            "!!! Pushed query suppressed because the empty resultset is expected. Metadata request only !!! -> \n\t" + parsers[0].GetSelect();
                        ExecutionModel.TraceMessage(suppressedMessage);
                    }

                    EvdeFen.Sql.ColumnInfo[] tableColumns = connection.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
                    // MetadataResultSet drops pseudo-columns from this list and never returns
                    // rows.
                    return CreateMetadataResultSet(EvdeFen.Sql.InfoUtilities.ConvertToMetaInfos(tableColumns));
                }
                else
                {
                    behavior = 2;   // CCmdBehavior.SCHEMA_ONLY
                    if (ExecutionModel.TraceEnabled)
                    {
                        string schemaOnlyMessage = "!!! Pushed query assigned with CCmdBehavior.SCHEMA_ONLY because the empty resultset is expected !!! -> \n\t" +
                            parsers[0].GetSelect();
                        ExecutionModel.TraceMessage(schemaOnlyMessage);
                    }
                }
            }

            // Parameters and the useContext choice are computed once and shared by the sliced,
            // vertical and direct paths below.
            EvdeFen.Sql.QueryParameterCollection parameters = command.WA(table);
            bool useContext = command.WQ(table);

            // Each parser's select joins one UnionSliceStatement that runs as a SlicedResultSet;
            // vertical slicing and direct execution are skipped, and behavior may already be
            // schema-only here.
            if (parsers.Length > 1)
            {
                SliceStatement union;
                union = new UnionSliceStatement();
                if (ExecutionModel.TraceEnabled)
                    ExecutionModel.TraceMessage("*** Sliced! Composing united resultset with ");
                for (int sliceIndex = 0; sliceIndex < parsers.Length; sliceIndex ++)
                {
                    EvdeFen.Sql.SqlParser slice = parsers[sliceIndex];
                    if (ExecutionModel.TraceEnabled)
                        System.Console.Out.WriteLine("\t\tslice (" + sliceIndex + ") >>> " +
                            slice.GetStatement());

                    union.k(slice.GetSelect());
                }
                return CreateSlicedResultSet(union, parameters, behavior, command, useContext);
            }

            if (behavior != 2)  // For schema_only, passing different query to provider cause a native exception
            {
                object sliceInfo = command.oD().rK().X(table);
                // Vertical slicing is tried only when the slice info is a VerticalSliceInfo whose
                // b() is true.
                if (sliceInfo is VerticalSliceInfo && ((VerticalSliceInfo)sliceInfo).b())
                {
                    SliceStatement verticalSlice = new VerticalSlice(((VerticalSliceInfo)sliceInfo).R());
                    verticalSlice.k(parsers[0].GetSelect());
                    if (ExecutionModel.TraceEnabled)
                        ExecutionModel.TraceMessage("*** Slicing the pushed query vertically *** -> \n\t" + parsers[0].GetSelect());
                    EvdeFen.Sql.IResultSet sliceResult = ExecuteVerticalSlice(verticalSlice, parameters, behavior, command, useContext);
                    // A null result is not an error: execution falls through to the ordinary
                    // single-statement path below.
                    if (null != sliceResult)
                        return sliceResult;
                    ExecutionModel.TraceMessage("*** (Warning!) Slicing the pushed query vertically did not succeed *** -> \n\t" + parsers[0].GetSelect());
                }
            }

            // Only the first parser is executed on this path; it is the single parser when slicing
            // did not apply.
            DataStatement statement = context.WrapStatement(command.oD().rp(), parsers[0], command.oD().rW());
            if (ExecutionModel.TraceEnabled)
            {
                // The cast expects a select statement; when GetSelect returns null, the parser's
                // original text is traced instead.
                EvdeFen.Sql.SqlSelectStatement select = (EvdeFen.Sql.SqlSelectStatement)parsers[0].GetSelect();
                string queryText = select == null ? parsers[0].GetOriginal() : select.ToString();
                ExecutionModel.TraceMessage("*** Pushed query " + (behavior == 2 ? "(schema only) " : "") + "*** -> \n\t" +
                        queryText);
            }

            // Logging happens before whichever of the execution routes below is taken.
            context.LogExecution(statement);

            // With useContext the context runs the statement itself, skipping the data access
            // choice and the table-valued function handling.
            if (useContext)
                return context.ExecuteQuery(statement, parameters, behavior);

            // A left semi join reads through the context's data access instead of the one given to
            // the constructor.
            EvdeFen.Sql.IDataAccess access = this.isSemiJoin ? context.GetDataAccess() : dataAccess;

            // For a table-valued function, a true IdentifierChecks.a marks the statement
            // pass-through for the chosen access. Otherwise a false Vf("", false) sends it to a
            // new PassthroughDataAccess, and in every other case it reaches the last line.
            if (table.IsFunctionValueTable())
            {
                if (IdentifierChecks.a(table))
                    statement.SetQueryPassThrough(true);
                else
                {
                    if (!connection.Vf("", false))
                        return new PassthroughDataAccess(connection, connection.xf()).ExecuteQuery(statement, parameters, behavior);
                }
            }
            return access.ExecuteQuery(statement, parameters, behavior);
        }
        private EvdeFen.Sql.IResultSet CreateMetadataResultSet(EvdeFen.Sql.ColumnInfo[] columns)
        {
            return new MetadataResultSet(columns);
        }

        /// <summary>
        /// The statement list comes from slices.R(). Rewind is called before the result set is
        /// handed back, so callers get it already rewound.
        /// </summary>
        private EvdeFen.Sql.IResultSet CreateSlicedResultSet(SliceStatement slices, EvdeFen.Sql.QueryParameterCollection parameters, int behavior, CommandContext command, bool useContext)
        {
            SlicedResultSet slicedResult = new SlicedResultSet(slices.R(), dataAccess, context, parameters, behavior, command, useContext);
            slicedResult.Rewind();
            return slicedResult;
        }

        /// <summary>
        /// The slice is wrapped in its own parser with no third WrapStatement argument, and
        /// execution is handed to rK().w with this context and its connection.
        /// </summary>
        private EvdeFen.Sql.IResultSet ExecuteVerticalSlice(SliceStatement slice, EvdeFen.Sql.QueryParameterCollection parameters, int behavior, CommandContext command, bool useContext)
        {
            DataStatement statement = context.WrapStatement(command.oD().rp(), new EvdeFen.Sql.SqlParser(slice), null);
            return command.oD().rK().w(statement, parameters, behavior, context, context.GetConnection());
        }

        /// <summary>
        /// Looks up bindings for the query with We and prepares them from the command through b; a
        /// null lookup is returned as null.
        /// </summary>
        private QueryBindings PrepareBindings(EvdeFen.Sql.SqlQueryStatement query, CommandContext command)
        {
            QueryBindings bindings = command.We(query);
            QueryBindings result;
            if (null != bindings)
                bindings.b(command);
            result = bindings;
            return result;
        }

        /// <summary>
        /// Same lookup as PrepareBindings, but the bindings are prepared from the reader request
        /// through d instead of the command.
        /// </summary>
        private QueryBindings PrepareBindingsForRequest(EvdeFen.Sql.SqlQueryStatement query, CommandContext command, ReaderRequest request)
        {
            QueryBindings bindings = command.We(query);
            QueryBindings result;
            if (null != bindings)
                bindings.d(request);
            result = bindings;
            return result;
        }

        protected bool ShouldUseRsbTime()
        {
            bool result;
            result = useRsbTime;
            return result;
        }

        /// <summary>
        /// Turns the query's parameter list into a parameter collection, keeping its order. It then
        /// chooses between bound evaluation, direct mocked execution and unbound evaluation, and
        /// only direct mocked execution skips ExecuteEvaluated.
        /// </summary>
        protected EvdeFen.Sql.IResultSet ExecuteQueryStatement(EvdeFen.Sql.SqlQueryStatement query, ReaderRequest request, int behavior, CommandContext command)
        {
            EvdeFen.Sql.QueryParameterCollection parameters = new EvdeFen.Sql.QueryParameterCollection();
            using (EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlValueExpression> parameterEnum = query.GetParameterList().GetEnumerator())
            {
                while (parameterEnum.MoveNext())
                {
                    EvdeFen.Sql.SqlValueExpression expression = parameterEnum.Current;
                    EvdeFen.Sql.QueryParameter parameter = new EvdeFen.Sql.QueryParameter(expression.GetParameterName(), expression.GetParameterDataType(),
                        expression.GetParameterValue());
                    parameters.Add(parameter);
                }
            }

            DataStatement statement = context.WrapStatement(command.oD().rp(), new EvdeFen.Sql.SqlParser(query), null);
            bool bound = false;
            if (b())
            {
                // A null request selects command-based preparation; otherwise the request drives
                // it.
                QueryBindings bindings = (null == request) ? this.PrepareBindings(query, command) : this.PrepareBindingsForRequest(query, command, request);

                if (null != bindings)
                     statement.Yx(bindings);

                // The statement counts as bound even when no bindings were found to attach.
                bound = true;
            }
            else if (query is MockedQuery)
            {
                if (!((MockedQuery)query).M())
                {
                    if (ExecutionModel.TraceEnabled)
                        ExecutionModel.TraceMessage("*** Part of the mocked query pushed directly to provider  -> \n\t" + query);
                    // This direct path ignores the caller's behavior and always passes 0, with no
                    // bindings attached.
                    return dataAccess.ExecuteQuery(statement, parameters, 0);
                }
                bound = true;
            }

            // bound is false only when b() is false and the query is not a MockedQuery.
            return context.ExecuteEvaluated(statement, parameters, behavior, bound);
        }
        
        protected override void RewindToFirstRow(EvdeFen.Sql.IResultSet resultSet)
        {
            //clear position before reading first
            resultSet.Absolute(CursorResultSet.Unpositioned);

            // Enables ReadRow for the rows that follow the reset position.
            canRead = true;
        }

        /// <summary>
        /// Returns null and clears canRead when the result set is null, reading is not enabled, or
        /// Next finds no row. After that, calls return null without calling Next until a rewind or
        /// page advance. On success it appends one RowValue per metadata column, in column order,
        /// to the given row and returns that same object.
        /// </summary>
        protected override ReaderRequest ReadRow(EvdeFen.Sql.IResultSet resultSet, ReaderRequest row)
        {
            //while Next() is not called nothing to read
            if (null == resultSet || !canRead || !resultSet.Next()) {
                canRead = false;
                return null;
            }

            // Metadata is fetched again for every row, so the column count always matches the
            // current result set.
            EvdeFen.Sql.ColumnInfo[] metadata = resultSet.GetMetadata();
            for (int index = 0; index < metadata.Length; index ++)
                row.Ws(new RowValue(resultSet.GetValue(index), metadata[index].GetDataType(), useRsbTime));
            return row;
        }

        /// <summary>
        /// The result set must implement IPageResult, or the cast throws InvalidCastException.
        /// Returns -1 when the in-page position cannot be reset, and unlike AdvancePage it leaves
        /// canRead unchanged.
        /// </summary>
        protected override int GetPageRowCount(EvdeFen.Sql.IResultSet resultSet)
        {
            if (!((EvdeFen.Sql.IPageResult)resultSet).SetIndexWithinPage(-1)) //clear position before reading first
                return -1;

            return ((EvdeFen.Sql.IPageResult)resultSet).GetRowsInPage();
        }

        protected override int AdvancePage(EvdeFen.Sql.IResultSet resultSet)
        {
            // Returns -1 when there is no next page or its position cannot be reset; canRead is
            // set only when both steps succeed.
            if (!((EvdeFen.Sql.IPageResult)resultSet).NextPage() ||
                !((EvdeFen.Sql.IPageResult)resultSet).SetIndexWithinPage(-1)) //clear position for the page
                return -1;

            canRead = true;
            return ((EvdeFen.Sql.IPageResult)resultSet).GetRowsInPage();
        }

        protected override void RegisterNextPageWatcher(EvdeFen.Sql.IResultSet resultSet, EvdeFen.Sql.INextPageWatcher watcher)
        {
            resultSet.AddNextPageWatcher(watcher);
        }

        /// <summary>
        /// Result set with columns but no rows: every navigation call returns false, values are
        /// null, rows affected is 0, and Close and watcher registration do nothing.
        /// </summary>
        private sealed class MetadataResultSet : EvdeFen.Sql.IResultSet
        {
            public MetadataResultSet(EvdeFen.Sql.ColumnInfo[] columns)
            {
                // A null column list becomes an empty array. Otherwise columns whose extra info
                // IsPseudoColumn equals true, ignoring case, are dropped; three columns with one
                // pseudo-column leave a two-element array.
                metadata = columns;
                if (null == columns)
                    metadata = new EvdeFen.Sql.ColumnInfo[] { };
                else
                {

                    ItemList<EvdeFen.Sql.ColumnInfo> visibleColumns = new ItemList<EvdeFen.Sql.ColumnInfo>();
                    foreach (EvdeFen.Sql.ColumnInfo column in columns)
                    {
                        if (StringHelpers.EqualsIgnoreCase(column.GetExtraInfo("IsPseudoColumn"), "true"))
                            continue;
                        visibleColumns.Add(column);
                    }
                    // A new array is made only when at least one column was dropped; otherwise the
                    // caller's array is kept as is.
                    if (visibleColumns.GetCount() < metadata.Length)
                        metadata = (EvdeFen.Sql.ColumnInfo[])visibleColumns.ToTypedArray(typeof(EvdeFen.Sql.ColumnInfo));
                }

            }

            public bool Previous()
            {
                return false;
            }

            public bool Next()
            {
                return false;
            }

            public bool Absolute(int row)
            {
                return false;
            }

            public void Close()
            {
            }

            public EvdeFen.Sql.ColumnInfo[] GetMetadata()
            {
                return metadata;
            }

            public object GetValue(int column)
            {
                return null;
            }

            public object GetValue(int column, int index)
            {
                return null;
            }

            public int GetColumnCount()
            {
                // Counts only the columns left after pseudo-columns were removed.
                return metadata.Length;
            }

            public int GetRowsAffected()
            {
                return 0;
            }

            public void AddNextPageWatcher(EvdeFen.Sql.INextPageWatcher watcher)
            {
            }

            private EvdeFen.Sql.ColumnInfo[] metadata;
        }
    }
}
