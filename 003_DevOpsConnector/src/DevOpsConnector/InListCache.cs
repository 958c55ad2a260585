/*
 * Caches rows read from a data source, turns their key values into a SQL IN criterion, and
 * provides a forward-only paged cursor and sub-query nodes that gather results as IN-list values.
 * With no key map, InListCache keeps rows in insertion order. With a non-empty key map it hands
 * them to KeyedRowMap, which files them in buckets by the hash of their key values. Rewind then
 * seeks the bucket matching an outer row's boundary key, and NextRow reads only that bucket's
 * rows. KeyedRowMap.BuildInClause renders every bucket key as one row of a tuple IN criterion,
 * with ColumnFormula optionally applying a function to text values and to the key columns.
 * CursorResultSet builds a result source for a statement and steps through it page by page, while
 * SingleColumnSubQuery and MultiColumnSubQuery read a sub-query's result set into value maps and
 * render them as an IN list or as rows of literals.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
namespace DevOpsConnector
{
	/// <summary>
	/// Rows live either in the inherited list or in the index; each member checks index first, so
	/// TryAdd fills only one of the two stores.
	/// </summary>
	internal class InListCache : ItemList<ReaderRequest>
	{
		/// <summary>
		/// position is the read cursor for the unindexed list; capacity is the row count at which
		/// TryAdd reports full, 1 until SetCapacity changes it.
		/// </summary>
		private int position = 0, capacity = 1;
		private IRowIndex index = null;
		
		public InListCache(ColumnKeyMap keyMap, EvdeFen.Sql.ColumnInfo[] rowColumns, EvdeFen.Sql.ColumnInfo[] boundaryColumns)
		{
			// Without key columns there is nothing to hash, so rows stay in the plain list in
			// insertion order.
			if(keyMap != null && keyMap.EntryCount() > 0)
			{
				this.index = new KeyedRowMap(keyMap, rowColumns, boundaryColumns);
			}
		}
		
		/// <summary>
		/// Returns null when unindexed; otherwise the IN criterion over all cached keys, with
		/// functionName, if not empty, resolved through the connection and applied to text values
		/// and key columns.
		/// </summary>
		public string Lookup(int ordinal, string functionName, EvdeFen.Sql.IDataConnection connection)
		{
			return this.index != null ? ((KeyedRowMap)this.index).BuildInClause(new ColumnFormula(ordinal, functionName, connection)) : null;
		}
		
		/// <summary>
		/// With an index, selects the bucket whose key matches the outer row's boundary key, so
		/// NextRow then yields only rows with that key; resetting position matters only on the
		/// unindexed path.
		/// </summary>
		public void Rewind(ReaderRequest row)
		{
			if(this.index != null)
			{
				this.index.Seek(row);
			}
			
			position = 0;
		}
		
		/// <summary>
		/// Returns null when exhausted. Unindexed example: with 2 rows, position 0 gives row 0,
		/// then row 1, then 2 + 1 &lt;= 2 fails and null is returned.
		/// </summary>
		public ReaderRequest NextRow()
		{
			if(this.index != null)
			{
				return this.index.ReadCurrent();
			}
			
			if(position + 1 <= GetCount())
			{
				return ItemAt(position++);
			}
			
			return null;
		}
		
		/// <summary>
		/// Null rows are refused and not stored. The result is true while room remains: with
		/// capacity 3, the first two adds return true and the third returns false, telling the
		/// caller the cache is full, although that third row is still stored.
		/// </summary>
		public bool TryAdd(ReaderRequest row)
		{
			if(row == null)
			{
				return false;
			}
			
			if(this.index != null)
			{
				this.index.Insert(row);
				return this.index.Count() < capacity;
			}
			
			Add(row);
			return GetCount() < capacity;
		}
		
		/// <summary>
		/// Zero or negative sizes are ignored, so capacity is always at least 1.
		/// </summary>
		public void SetCapacity(int size)
		{
			if(size > 0)
			{
				capacity = size;
			}
		}
		
		/// <summary>
		/// With an index this counts rows across all buckets, not buckets.
		/// </summary>
		public int RowCount()
		{
			return this.index != null ? this.index.Count() : GetCount();
		}
		
		/// <summary>
		/// Index buckets are cleared first, then the inherited list.
		/// </summary>
		public override void Clear()
		{
			if(this.index != null)
			{
				this.index.ClearAll();
			}
			
			base.Clear();
		}
		
		/// <summary>
		/// Acts both as a bucket's key, whose values are appended through the IntegerKey base, and
		/// as the list of rows filed under that key; its hash, taken from the base, is what
		/// KeyedRowMap files it under.
		/// </summary>
		private sealed class RowBucket : IntegerKey, IRowBucket
		{
			/// <summary>
			/// ResetPosition sets this to -1 because ReadNext increments before reading, so the
			/// first read after a reset returns row 0.
			/// </summary>
			private int position = 0;
			private ItemList<ReaderRequest> rows = new ItemList<ReaderRequest>();
			public void ResetPosition()
			{
				position = -1;
			}
			
			/// <summary>
			/// Past the end it returns null, and each further call keeps incrementing.
			/// </summary>
			public ReaderRequest ReadNext()
			{
				position++;
				return position < rows.GetCount() ? rows.ItemAt(position) : null;
			}
			
			public void AddRow(ReaderRequest row)
			{
				rows.Add(row);
			}
			
			public void AddItem(ResultValue value)
			{
				Append(value);
			}
			
			public RowBucket(int size) : base(size)
			{
			}
			
			public override int GetHashCode()
			{
				return base.GetHashCode();
			}
		}
		
		/// <summary>
		/// Maps the hash of a bucket's key to the bucket. rowCount counts rows, not buckets, and
		/// currentBucket is the bucket chosen by the last Seek, or null when that Seek found no
		/// match.
		/// </summary>
		private sealed class KeyedRowMap : CacheDictionary<int, IRowBucket>, IRowIndex
		{
			private int rowCount = 0;
			private ItemList<ColumnRef> keyColumns;
			private ColumnKeyMap keyMap;
			private IRowBucket currentBucket;
			/// <summary>
			/// Per key position, the type and scale of the key values, filled by InitTypes; row and
			/// boundary keys are both converted to the boundary ones.
			/// </summary>
			private int[] rowTypes, rowScales, boundaryTypes, boundaryScales;
			public KeyedRowMap(ColumnKeyMap map, EvdeFen.Sql.ColumnInfo[] rowColumns, EvdeFen.Sql.ColumnInfo[] boundaryColumns)
			{
				ItemList<ColumnRef> columns = new ItemList<ColumnRef>();
				// The key map's keys come from a SortedDictionary, so keyColumns holds them in
				// sorted order; every key built later walks this list, keeping positions aligned
				// across row keys, boundary keys and the IN clause.
				using(SortedDictionary<ColumnRef, CriteriaDisjunction>.KeyCollection.Enumerator enumerator = map.Keys.GetEnumerator())
				{
					while(enumerator.MoveNext())
					{
						ColumnRef column = enumerator.Current;
						columns.Add(column);
					}
				}
				
				this.keyColumns = columns;
				keyMap = map;
				InitTypes(rowColumns, boundaryColumns);
			}
			
			/// <summary>
			/// Builds one boundary key and one row key from rows of default values to learn each
			/// position's type and scale. boundaryTypes is still null during these calls, so these
			/// two keys are built unconverted; every key built afterwards is converted. The
			/// assertion requires both keys to have the same length.
			/// </summary>
			private void InitTypes(EvdeFen.Sql.ColumnInfo[] rowColumns, EvdeFen.Sql.ColumnInfo[] boundaryColumns)
			{
				ReaderRequest boundaryRow = this.CreateTemplateRow(boundaryColumns);
				ReaderRequest keyRow = this.CreateTemplateRow(rowColumns);
				IRowBucket boundaryKey = this.BuildBoundaryKey(boundaryRow);
				IRowBucket rowKey = BuildRowKey(keyRow);
				AssertHelper.Assert(boundaryKey.Count == rowKey.Count);
				int count = boundaryKey.Count;
				this.rowTypes = new int[count];
				rowScales = new int[count];
				boundaryTypes = new int[count];
				boundaryScales = new int[count];
				for(int i = 0; i < count; i++)
				{
					ResultValue boundaryValue = boundaryKey.ItemAt(i);
					boundaryTypes[i] = boundaryValue.GetDataType();
					boundaryScales[i] = boundaryValue.GetScale();
					ResultValue rowValue = rowKey.ItemAt(i);
					this.rowTypes[i] = rowValue.GetDataType();
					rowScales[i] = rowValue.GetScale();
				}
			}
			
			/// <summary>
			/// One default value per column, in column order, so boundary ordinals evaluate against
			/// a row of the right shape.
			/// </summary>
			private ReaderRequest CreateTemplateRow(EvdeFen.Sql.ColumnInfo[] columns)
			{
				ReaderRequest row = new IntegerKey(0);
				foreach(EvdeFen.Sql.ColumnInfo column in columns)
				{
					ResultValue value = RowValueFactory.CreateDefault(column.GetDataType(), keyMap.GetContext());
					row.Append(value);
				}
				
				return row;
			}
			
			/// <summary>
			/// For each key column in order, only the first condition of the first condition group
			/// in its criteria is evaluated against the given row; a column whose criteria hold no
			/// condition adds no value and shortens the key.
			/// </summary>
			private IRowBucket BuildBoundaryKey(ReaderRequest row)
			{
				RowBucket key = new RowBucket(0);
				int position = 0;
				using(ItemEnumerator<ColumnRef> columns = this.keyColumns.GetIterator())
				{
					while(columns.MoveNext())
					{
						ColumnRef column = columns.Current;
						CriteriaDisjunction disjunction = keyMap.GetCriteria(column);
						using(ItemEnumerator<ConditionGroup> groups = disjunction.GetIterator())
						{
							while(groups.MoveNext())
							{
								ConditionGroup group = groups.Current;
								using(ItemEnumerator<Condition> conditions = group.GetIterator())
								{
									while(conditions.MoveNext())
									{
										Condition condition = conditions.Current;
										IBoundary boundary = ((BoundaryAccessor<IBoundary>)condition.GetAccessor()).GetBoundary();
										// A boundary must be a constant or point at a column
										// ordinal of zero or more.
										AssertHelper.Check(boundary != null && (boundary.IsConstant() || !(boundary.GetOrdinal() < 0)), "Incorrect boundaries");
										ResultValue value = boundary.Evaluate(row);
										if(boundaryTypes != null)
										{
											// Boundary values are converted to the boundary types
											// and scales, as row keys are in BuildRowKey, so that
											// a boundary key and a row key built from equal values
											// produce the same hash in Seek.
											value = RowValueFactory.Convert(value, boundaryTypes[position], boundaryScales[position], keyMap.GetContext());
											position++;
										}
										
										key.AddItem(value);
										break;
									}
								}
								
								break;
							}
						}
					}
				}
				
				return key;
			}
			
			/// <summary>
			/// Each key column is itself read as a boundary accessor and evaluated against the
			/// cached row, so its ordinal must be non-negative; values take the boundary types
			/// rather than the row types, so they hash like boundary keys.
			/// </summary>
			private IRowBucket BuildRowKey(ReaderRequest row)
			{
				RowBucket key = new RowBucket(0);
				int position = 0;
				using(ItemEnumerator<ColumnRef> columns = this.keyColumns.GetIterator())
				{
					while(columns.MoveNext())
					{
						ColumnRef column = columns.Current;
						IBoundary boundary = ((BoundaryAccessor<IBoundary>)column).GetBoundary();
						AssertHelper.Check(boundary != null && !(boundary.GetOrdinal() < 0), "Incorrect keys");
						ResultValue value = ((BoundaryAccessor<IBoundary>)column).GetBoundary().Evaluate(row);
						if(boundaryTypes != null)
						{
							value = RowValueFactory.Convert(value, boundaryTypes[position], boundaryScales[position], keyMap.GetContext());
							position++;
						}
						
						key.AddItem(value);
					}
				}
				
				return key;
			}
			
			/// <summary>
			/// A freshly built key becomes the bucket when its hash is new; otherwise it is dropped
			/// and the row joins the stored bucket with that hash, so rows whose keys hash alike
			/// share one bucket.
			/// </summary>
			public void Insert(ReaderRequest row)
			{
				IRowBucket bucket = BuildRowKey(row);
				int hash = bucket.GetHashCode();
				if(!(ContainsKey(hash)))
				{
					Put(hash, bucket);
				}
				else
				{
					bucket = Get(hash);
				}
				
				bucket.AddRow(row);
				rowCount++;
			}
			
			/// <summary>
			/// Does nothing while no rows are stored, leaving currentBucket as it was; otherwise
			/// takes the bucket whose hash matches the outer row's boundary key and rewinds it, or
			/// sets currentBucket to null so ReadCurrent returns null.
			/// </summary>
			public void Seek(ReaderRequest row)
			{
				if(!(Count() == 0))
				{
					IRowBucket key = this.BuildBoundaryKey(row);
					int hash = key.GetHashCode();
					if(ContainsKey(hash))
					{
						currentBucket = Get(hash);
						currentBucket.ResetPosition();
					}
					else {
						currentBucket = null;
					}
				}
			}
			
			public ReaderRequest ReadCurrent()
			{
				return currentBucket == null ? null : currentBucket.ReadNext();
			}
			
			/// <summary>
			/// Each bucket is cleared before the map itself, and rowCount returns to zero.
			/// </summary>
			public void ClearAll()
			{
				foreach(IRowBucket bucket in Values)
				{
					bucket.Clear();
				}
				
				Clear();
				this.rowCount = 0;
			}
			
			public int Count()
			{
				return rowCount;
			}
			
			/// <summary>
			/// Returns null when the formula's ordinal is zero or more and below GetSize();
			/// otherwise builds (columns) IN (value rows) with one value row per bucket. Example:
			/// key columns A and B, where B's first condition is constant, give types [type of A,
			/// -1], a column list holding only A, and rows holding position 0 of each bucket key.
			/// </summary>
			public string BuildInClause(ColumnFormula formula)
			{
				if(!(formula.GetOrdinal() < 0 || !(this.GetSize() > formula.GetOrdinal())))
				{
					return null;
				}
				
				ItemList<EvdeFen.Sql.SqlExpression> columns = new ItemList<EvdeFen.Sql.SqlExpression>();
				int[] types = new int[this.keyColumns.GetCount()];
				int index = 0;
				using(ItemEnumerator<ColumnRef> keys = this.keyColumns.GetIterator())
				{
					while(keys.MoveNext())
					{
						ColumnRef column = keys.Current;
						CriteriaDisjunction disjunction = keyMap.GetCriteria(column);
						using(ItemEnumerator<ConditionGroup> groups = disjunction.GetIterator())
						{
							while(groups.MoveNext())
							{
								ConditionGroup group = groups.Current;
								using(ItemEnumerator<Condition> conditions = group.GetIterator())
								{
									while(conditions.MoveNext())
									{
										Condition condition = conditions.Current;
										IBoundary boundary = ((BoundaryAccessor<IBoundary>)condition.GetAccessor()).GetBoundary();
										AssertHelper.Check(boundary != null && (boundary.IsConstant() || !(boundary.GetOrdinal() < 0)), "Incorrect boundaries");
										// Constant boundaries contribute no column to the IN list,
										// and their slot in types is set to -1 so their values are
										// skipped.
										if(!boundary.IsConstant())
										{
											columns.Add(boundary.GetExpression());
											types[index] = boundaryTypes[index];
										}
										else
										{
											types[index] = -1;
										}
										
										break;
									}
								}
								
								break;
							}
						}
						
						// index advances once per key column, constant or not, so types[i] lines
						// up with position i of each bucket key.
						index++;
					}
				}
				
				EvdeFen.Sql.SqlExpression[] columnArray = columns.ToTypedArray(typeof(EvdeFen.Sql.SqlExpression));
				ItemList<ItemList<EvdeFen.Sql.SqlExpression>> rows = new ItemList<ItemList<EvdeFen.Sql.SqlExpression>>();
				// Bucket key values are converted again to the boundary types and rendered as
				// string literals through the context's converter; the formula's function is
				// applied only to values whose type code is Text.
				foreach(IRowBucket bucket in Values)
				{
					ItemList<EvdeFen.Sql.SqlExpression> values = new ItemList<EvdeFen.Sql.SqlExpression>();
					for(int i = 0; i < bucket.GetCount(); i++)
					{
						if(types[i] < 0)
						{
							continue;
						}
						
						ResultValue value = bucket.ItemAt(i);
						if(boundaryTypes != null)
						{
							value = RowValueFactory.Convert(value, boundaryTypes[i], boundaryScales[i], keyMap.GetContext());
						}
						
						string text = keyMap.GetContext().GetConverter(false).ToText(value.GetValue());
						EvdeFen.Sql.SqlExpression literal = new EvdeFen.Sql.SqlValueExpression(new EvdeFen.Sql.SqlValue(EvdeFen.Sql.SqlValueType.STRING, text));
						EvdeFen.Sql.SqlExpression expression = formula.HasFunction() && types[i] == RowValueFactory.Types.Text.GetCode() ? formula.ApplyFunction(literal) : literal;
						values.Add(expression);
					}
					
					rows.Add(values);
				}
				
				EvdeFen.Sql.SqlExpressionList[] rowLists = new EvdeFen.Sql.SqlExpressionList[rows.GetCount()];
				for(int i = 0; i < rows.GetCount(); i++)
				{
					ItemList<EvdeFen.Sql.SqlExpression> row = rows.ItemAt(i);
					EvdeFen.Sql.SqlExpression[] rowArray = row.ToTypedArray(typeof(EvdeFen.Sql.SqlExpression));
					rowLists[i] = new EvdeFen.Sql.SqlExpressionList(rowArray);
				}
				
				// With a function, each column entry whose types slot is not -1 is replaced by a
				// call of that function, by name, taking the column.
				if(formula.HasFunction())
				{
					EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> arguments = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression>();
					for(int i = 0; i < columnArray.Length; i++)
					{
						if(types[i] < 0)
						{
							continue;
						}
						
						arguments.Clear();
						arguments.Add(columnArray[i]);
						EvdeFen.Sql.SqlFormulaColumn call = new EvdeFen.Sql.SqlFormulaColumn(formula.GetFunctionName(), arguments);
						columnArray[i] = call;
					}
				}
				
				EvdeFen.Sql.SqlExpressionList valueList = new EvdeFen.Sql.SqlExpressionList(rowLists);
				EvdeFen.Sql.SqlExpressionList columnList = new EvdeFen.Sql.SqlExpressionList(columnArray);
				EvdeFen.Sql.SqlCriteria criteria = new EvdeFen.Sql.SqlCriteria(columnList, ComparisonType.IN, valueList);
				// The built criterion is returned wrapped in parentheses.
				return "(" + (EvdeFen.Sql.SqlBuilder.CreateBuilder().BuildCriteria(criteria) + ")");
			}
		}
	}
	
	/// <summary>
	/// Carries a column ordinal and an optional function resolved by name; with no name,
	/// HasFunction is false and callers leave values unchanged.
	/// </summary>
	internal sealed class ColumnFormula
	{
		private int ordinal;
		private EvdeFen.Sql.IFunction function;
		private EvdeFen.Sql.FunctionEvaluationContext evaluationContext;
		private SqlTextBuilder textBuilder;
		private object[] arguments = new object[1];
		public ColumnFormula(int ordinal, string functionName, EvdeFen.Sql.IDataConnection connection)
		{
			// When a name is given, the connection is cast to DataConnection here and in
			// ResolveFunction, so it must be one.
			function = StringHelpers.IsNullOrEmpty(functionName) ? null : ResolveFunction(connection, functionName);
			this.ordinal = ordinal;
			if(function != null)
			{
				evaluationContext = new FunctionEvaluation.EvaluationContext(((DataConnection)connection).GetFormulaContext());
				arguments = new object[1];
				textBuilder = new SqlTextBuilder();
			}
		}
		
		/// <summary>
		/// Builds a one-argument call of the named function on a placeholder string literal only so
		/// FormulaBuilder can resolve the function object from the connection's formula context.
		/// </summary>
		private EvdeFen.Sql.IFunction ResolveFunction(EvdeFen.Sql.IDataConnection connection, string functionName)
		{
			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> parameters = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression>();
			parameters.Add(new EvdeFen.Sql.SqlValueExpression(EvdeFen.Sql.SqlValueType.STRING, "any"));
			EvdeFen.Sql.SqlFormulaColumn column = new EvdeFen.Sql.SqlFormulaColumn(functionName, parameters);
			EvdeFen.Sql.IFormula formula = FormulaBuilder.Instance.Build(column);
			EvdeFen.Sql.FormulaEvaluationContext formulaContext = ((DataConnection)connection).GetFormulaContext();
			return formula.GetFunction(formulaContext);
		}
		
		public int GetOrdinal()
		{
			return ordinal;
		}
		
		/// <summary>
		/// Server-side UPPER and LOWER, matched in any letter case, are computed here on the text,
		/// and any other server-side function is returned as a SQL call wrapping the literal; other
		/// functions are evaluated with the text as sole argument. A non-string result, null
		/// included, leaves the original expression. Example: LOWER on 'AbC' gives the literal
		/// 'abc'.
		/// </summary>
		public EvdeFen.Sql.SqlExpression ApplyFunction(EvdeFen.Sql.SqlExpression expression)
		{
			string text = expression.Evaluate().GetValueAsString("");
			object result;
			if(function.IsServerSideFunction())
			{
				if(StringHelpers.EqualsIgnoreCase(function.GetName(), "UPPER"))
				{
					result = text == null ? null : text.ToUpper();
				}
				else if(StringHelpers.EqualsIgnoreCase(function.GetName(), "LOWER"))
				{
					result = text == null ? null : text.ToLower();
				}
				else {
					EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> parameters = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression>();
					parameters.Add(expression);
					EvdeFen.Sql.SqlFormulaColumn call = new EvdeFen.Sql.SqlFormulaColumn(function.GetName(), parameters);
					return call;
				}
			}
			else {
				// The one-element arguments array is reused for every evaluation.
				arguments[0] = text;
				result = function.Evaluate(evaluationContext, arguments);
			}
			
			return result is string ? new EvdeFen.Sql.SqlValueExpression(new EvdeFen.Sql.SqlValue(EvdeFen.Sql.SqlValueType.STRING, (string)result)) : expression;
		}
		
		public bool HasFunction()
		{
			return function != null;
		}
		
		public string GetFunctionName()
		{
			return function != null ? function.GetName() : "";
		}
	}
	
	/// <summary>
	/// Forward-only cursor over a paged result source: cursor indexes the current page's row list,
	/// starting at Unpositioned, and firstPage makes the first fetch after a reset request the
	/// first page. Open must run before Next or the value readers.
	/// </summary>
	internal class CursorResultSet : EvdeFen.Sql.IResultSet, IRowSourceWrapper
	{
		public static int Unpositioned = -1;
		private bool firstPage = true;
		private int cursor = 0;
		private IResultSource source;
		private ExecutionContext context;
		private ConnectionContext connectionContext;
		private bool useRsbTime;
		internal CursorResultSet(ConnectionContext connection)
		{
			connectionContext = connection;
			// The option is read once per cursor, defaulting to false.
			useRsbTime = connection.GetOptions().GetBool(EvdeFen.Sql.DbOptions.UseRSBTime, false);
		}
		
		private MetadataReader CreateMetadataReader()
		{
			return new MetadataReader(context);
		}
		
		private LimitOffsetBase CreatePager(CommandContext options, bool union)
		{
			return union ? new PagingProvider(context, connectionContext, options) : new LimitOffsetBase(context, connectionContext, options);
		}
		
		private IdentifierChecks CreateQueryBuilder(ExecutionContext executionContext, EvdeFen.Sql.SqlStatement statement)
		{
			return new IdentifierChecks(executionContext, connectionContext, statement, null);
		}
		
		private UnionQueryBuilder CreateUnionBuilder(ExecutionContext executionContext, EvdeFen.Sql.SqlStatement statement)
		{
			return new UnionQueryBuilder(executionContext, connectionContext, statement, null);
		}
		
		/// <summary>
		/// Reads the cell at cursor on the current page; null when there is no source.
		/// </summary>
		private object ReadCell(int column)
		{
			return this.source == null ? null : this.source.GetRows().GetRowList()[cursor].ItemAt(column).GetValue();
		}
		
		private void Prepare()
		{
		}
		
		private void Release()
		{
			if(this.source != null)
			{
				this.source.CloseSource(true);
			}
			
			this.source = null;
		}
		
		/// <summary>
		/// Wraps statement, parameters, row limit and parameter source in an execution context,
		/// builds the source and positions the cursor before the first row.
		/// </summary>
		internal void Open(EvdeFen.Sql.IDataStatement statement, EvdeFen.Sql.QueryParameterCollection parameters, int maxRows, ParameterSource parameterSource)
		{
			try
			{
				ExecutionContext executionContext = new StatementSource(statement, parameters, maxRows, parameterSource);
				this.source = BuildSource(executionContext);
				Reset();
			}
			catch
			{
				throw;
			}
		}
		
		/// <summary>
		/// Order matters: context must be set before CreateMetadataReader and CreatePager read it,
		/// and the row set gets the metadata reader before the pager built on that reader's command
		/// context. A union select takes the union builder and PagingProvider; any other takes the
		/// plain builder and LimitOffsetBase.
		/// </summary>
		protected IResultSource BuildSource(ExecutionContext executionContext)
		{
			context = executionContext;
			this.Prepare();
			MetadataReader metadataReader = CreateMetadataReader();
			IRowSetBase<ExecutionContext> rowSet = this.CreateRowSet(executionContext);
			rowSet.Attach<CommandContext>(metadataReader);
			EvdeFen.Sql.SqlQueryStatement query = executionContext.GetStatement().GetQuery().GetQuery().GetSelect();
			// A mocked query supplies its own source to the command context.
			if(query is MockedQuery)
			{
				metadataReader.GetCommandContext().SetSource(((MockedQuery)query).GetSource());
			}
			
			LimitOffsetBase pager = this.CreatePager(metadataReader.GetCommandContext(), query is EvdeFen.Sql.SqlSelectUnionStatement);
			rowSet.Attach<IResultSource>(pager);
			return pager.GetResultSource();
		}
		
		private IRowSetBase<ExecutionContext> CreateRowSet(ExecutionContext executionContext)
		{
			EvdeFen.Sql.SqlQueryStatement query = executionContext.GetStatement().GetQuery().GetQuery().GetSelect();
			return query is EvdeFen.Sql.SqlSelectUnionStatement ? (IRowSetBase<ExecutionContext>)CreateUnionBuilder(executionContext, query) : CreateQueryBuilder(executionContext, query);
		}
		
		/// <summary>
		/// Returns false without a source, leaving the cursor untouched.
		/// </summary>
		private bool Reset()
		{
			if(this.source == null)
			{
				return false;
			}
			
			cursor = Unpositioned;
			firstPage = true;
			return true;
		}
		
		private int GetRowCount()
		{
			IRowSetSource rows = this.source == null ? null : this.source.GetRows();
			return rows == null ? 0 : rows.GetRowList().Count;
		}
		
		/// <summary>
		/// Sets cursor to 0 for the new page and passes true only on the first fetch after a reset;
		/// the fetch result becomes the result of Next.
		/// </summary>
		private bool FetchNextPage()
		{
			cursor = Unpositioned + 1;
			bool first = firstPage;
			firstPage = false;
			return this.source.FetchPage(first);
		}
		
		/// <summary>
		/// Advances within the current page and fetches another page at its end. Example: a 3-row
		/// page takes cursor from -1 to 0, 1 and 2, each returning true; the fourth call reaches 3,
		/// not below 3, so FetchNextPage resets cursor to 0 and returns its fetch result.
		/// </summary>
		public bool Next()
		{
			EvdeFen.Sql.ILogger logger = context.GetConnection().GetLogger();
			if(logger != null)
			{
				int count = GetRowCount();
				StatementSource.Log("ExecRS.Cursor: " + (cursor + 1) + " of " + count, logger);
			}
			
			if(this.source == null)
			{
				return false;
			}
			
			int rowCount = this.source.GetRows().GetRowList().Count;
			cursor = cursor + 1;
			return cursor < rowCount || FetchNextPage();
		}
		
		public bool Previous()
		{
			return false;
		}
		
		public EvdeFen.Sql.ColumnInfo[] GetMetadata()
		{
			EvdeFen.Sql.ColumnInfo[] columns = this.source.GetColumns();
			return columns;
		}
		
		public void Close()
		{
			Release();
		}
		
		public int GetRowsAffected()
		{
			return -1;
		}
		
		/// <summary>
		/// Only Unpositioned is accepted, and it rewinds the cursor; any other row returns false.
		/// </summary>
		public bool Absolute(int row)
		{
			if(row == Unpositioned)
			{
				return Reset();
			}
			
			return false;
		}
		
		public int GetColumnCount()
		{
			int count = this.source.GetColumnCount();
			return count;
		}
		
		public object GetValue(int column)
		{
			return GetValue(column, GetMetadata()[column].GetDataType());
		}
		
		/// <summary>
		/// Null cells return null. DateTime values become IntervalValue normalized to the column
		/// type. A dataType of -99, or one equal to the column type, returns the value without
		/// conversion; otherwise the value is rendered as text and parsed back as the requested
		/// type.
		/// </summary>
		public object GetValue(int column, int dataType)
		{
			object value = ReadCell(column);
			if(value == null)
			{
				return value;
			}
			bool isDateTime = value is DateTime;
			if(isDateTime)
			{
				value = new IntervalValue((DateTime)value);
			}
			
			if(dataType == -99)
			{
				if(isDateTime)
				{
					RowValueFactory.NormalizeDateTime((IntervalValue)value, GetMetadata()[column].GetDataType());
				}
				
				return value;
			}
			EvdeFen.Sql.ColumnInfo[] columns = GetMetadata();
			int columnType = columns[column].GetDataType();
			if(isDateTime)
			{
				RowValueFactory.NormalizeDateTime((IntervalValue)value, columnType);
			}
			
			if(dataType == columnType)
			{
				return value;
			}
			string text;
			// For column type 17 the format shows milliseconds only when nonzero: 1.5 seconds past
			// 10:00 gives 10:00:01.500, an exact second gives 10:00:01.
			if(columnType == 17)
			{
				string format = null;
				if(value is IntervalValue)
				{
					format = ((IntervalValue)value).Milliseconds() > 0 ? "HH:mm:ss.fff" : "HH:mm:ss";
				}
				else {
					format = ((TimeSpanParts)value).Milliseconds() > 0 ? "HH:mm:ss.fff" : "HH:mm:ss";
				}
				
				text = context.GetConverter(true).ToText(value, format);
			}
			else {
				text = context.GetConverter(true).ToText(value);
			}
			
			// A requested type of 16 returns the text itself; any other is parsed with the
			// column's scale.
			if(dataType == 16)
			{
				return text;
			}
			int scale = columns[column].GetScale();
			return context.GetConverter(true).FromText(text, dataType, scale);
		}
		
		public void AddNextPageWatcher(EvdeFen.Sql.INextPageWatcher watcher)
		{
			this.source.AddPageWatcher(watcher);
		}
		
		public PageSource GetPageSource()
		{
			return this.source.GetPageSource();
		}
	}
	
	/// <summary>
	/// Accepts only one-column results and keeps their non-null values in a RowMap, later rendered
	/// as an IN list or as one-value literal rows, both in the map's key order and skipping null
	/// keys.
	/// </summary>
	internal class SingleColumnSubQuery : SubQueryNode
	{
		internal SingleColumnSubQuery(EvdeFen.Sql.SqlSubQueryExpression expression, string alias, RowContext rowContext, bool negated, ConnectionContext connection, ExecutionContext context) : base(expression, alias, rowContext, negated, true, connection, context)
		{
		}
		
		protected override CloneableExpression Clone(EvdeFen.Sql.SqlSubQueryExpression expression, string alias, RowContext rowContext, bool negated, ConnectionContext connection, ExecutionContext context)
		{
			return new SingleColumnSubQuery(expression, alias, rowContext, negated, connection, context);
		}
		
		protected override bool MatchesColumnCount(EvdeFen.Sql.IResultSet resultSet)
		{
			return resultSet.GetColumnCount() == 1;
		}
		
		protected override ResultValue ReadRows(EvdeFen.Sql.IResultSet resultSet)
		{
			EvdeFen.Sql.ColumnInfo[] columns = resultSet.GetMetadata();
			int dataType = columns[0].GetDataType();
			RowMap rows = new RowMap(dataType, this.GetContext());
			while(resultSet.Next())
			{
				object value = resultSet.GetValue(0);
				if(value != null)
				{
					var item = new RowValue(value, dataType, this.GetContext().GetSettings());
					rows.AddValue(item);
				}
			}
			
			return rows;
		}
		
		public string GetInClause()
		{
			return this.BuildInList();
		}
		
		public ItemList<ItemList<EvdeFen.Sql.SqlExpression>> GetKeyRows()
		{
			return BuildSqlValues();
		}
		
		protected virtual ItemList<ItemList<EvdeFen.Sql.SqlExpression>> BuildSqlValues()
		{
			RowMap rows = (RowMap)base.GetRowValues();
			if(rows.EntryCount() == 0)
			{
				return null;
			}
			
			ItemList<ItemList<EvdeFen.Sql.SqlExpression>> result = new ItemList<ItemList<EvdeFen.Sql.SqlExpression>>();
			using(System.Collections.Generic.SortedDictionary<ResultValue, object>.KeyCollection.Enumerator keys = rows.Keys.GetEnumerator())
			{
				while(keys.MoveNext())
				{
					ResultValue key = keys.Current;
					if(key.IsNull())
					{
						continue;
					}
					
					string text = this.GetContext().GetConverter(false).ToText(key.GetValue());
					ItemList<EvdeFen.Sql.SqlExpression> row = new ItemList<EvdeFen.Sql.SqlExpression>();
					row.Add(new EvdeFen.Sql.SqlValueExpression(new EvdeFen.Sql.SqlValue(EvdeFen.Sql.SqlValueType.STRING, text)));
					result.Add(row);
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// Returns null when there are no values or only null keys; otherwise quotes each value and
		/// doubles embedded quotes, so values 5 and O'Brien give IN ('5', 'O''Brien') in the map's
		/// key order.
		/// </summary>
		protected virtual string BuildInList()
		{
			RowMap rows = (RowMap)base.GetRowValues();
			if(rows.EntryCount() == 0)
			{
				return null;
			}
			
			SqlTextBuilder builder = new SqlTextBuilder();
			builder.Append("IN (");
			bool hasValues = false;
			using(System.Collections.Generic.SortedDictionary<ResultValue, object>.KeyCollection.Enumerator keys = rows.Keys.GetEnumerator())
			{
				while(keys.MoveNext())
				{
					ResultValue key = keys.Current;
					if(key.IsNull())
					{
						continue;
					}
					
					if(hasValues)
					{
						builder.Append(", ");
					}
					
					string text = this.GetContext().GetConverter(false).ToText(key.GetValue());
					if(text != null)
					{
						builder.Append("'").Append(text.Replace("'", "''")).Append("'");
					}
					
					hasValues = true;
				}
			}
			
			if(!hasValues)
			{
				return null;
			}
			
			builder.Append(")");
			return builder.ToString();
		}
	}
	
	/// <summary>
	/// Expects exactly columnCount result columns and keeps each distinct row as a group of values.
	/// </summary>
	internal class MultiColumnSubQuery : SingleColumnSubQuery
	{
		private int columnCount;
		private int[] groupWidths;
		internal MultiColumnSubQuery(EvdeFen.Sql.SqlSubQueryExpression expression, string alias, RowContext rowContext, bool negated, ConnectionContext connection, ExecutionContext context, int columns) : base(expression, alias, rowContext, negated, connection, context)
		{
			columnCount = columns;
			// Every width is 1, so each column forms its own one-value group inside a RowGroup
			// key.
			groupWidths = new int[columns];
			for(int i = 0; i < columns; i++)
			{
				groupWidths[i] = 1;
			}
		}
		
		protected override CloneableExpression Clone(EvdeFen.Sql.SqlSubQueryExpression expression, string alias, RowContext rowContext, bool negated, ConnectionContext connection, ExecutionContext context)
		{
			return new MultiColumnSubQuery(expression, alias, rowContext, negated, connection, context, columnCount);
		}
		
		protected override bool MatchesColumnCount(EvdeFen.Sql.IResultSet resultSet)
		{
			return resultSet.GetColumnCount() == columnCount;
		}
		
		/// <summary>
		/// Each row, nulls included, becomes a RowGroup key in a BindingMap with a null binding;
		/// the map's keys are then copied into a GroupedRowSet.
		/// </summary>
		protected override ResultValue ReadRows(EvdeFen.Sql.IResultSet resultSet)
		{
			EvdeFen.Sql.ColumnInfo[] columns = resultSet.GetMetadata();
			BindingMap bindings = new BindingMap(this.GetContext());
			while(resultSet.Next())
			{
				CellKey key = new RowGroup(groupWidths);
				for(int i = 0; i < columns.Length; i++)
				{
					object value = resultSet.GetValue(i);
					key.Append(new RowValue(value, columns[i].GetDataType(), this.GetContext().GetSettings()));
				}
				
				bindings.Set(key, null);
			}
			
			GroupedRowSet rows = new GroupedRowSet(this.GetContext());
			System.Collections.Generic.IEnumerator<CellKey> enumerator = bindings.GetKeys().GetEnumerator();
			try
			{
				while(enumerator.MoveNext())
				{
					var key = enumerator.Current;
					rows.AddValue(key);
				}
			}
			finally
			{
				if(enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			return rows;
		}
		
		/// <summary>
		/// Multi-column results have no single-column IN list; use GetKeyRows instead.
		/// </summary>
		protected override string BuildInList()
		{
			throw new UnsupportedOperationError("Method not supported");
		}
		
		/// <summary>
		/// One literal row per stored group; null values become NULL literals instead of being
		/// skipped as in the single-column case. Returns null when nothing is stored.
		/// </summary>
		protected override ItemList<ItemList<EvdeFen.Sql.SqlExpression>> BuildSqlValues()
		{
			GroupedRowSet rows = (GroupedRowSet)base.GetRowValues();
			if(rows.EntryCount() == 0)
			{
				return null;
			}
			
			ItemList<ItemList<EvdeFen.Sql.SqlExpression>> result = new ItemList<ItemList<EvdeFen.Sql.SqlExpression>>();
			using(System.Collections.Generic.SortedDictionary<ResultValue, object>.KeyCollection.Enumerator keys = rows.Keys.GetEnumerator())
			{
				while(keys.MoveNext())
				{
					ResultValue key = keys.Current;
					IRowGroupList group = (IRowGroupList)key;
					ItemList<EvdeFen.Sql.SqlExpression> row = new ItemList<EvdeFen.Sql.SqlExpression>();
					using(ItemEnumerator<ResultValue> values = group.GetIterator())
					{
						while(values.MoveNext())
						{
							ResultValue value = values.Current;
							if(value.IsNull())
							{
								row.Add(new EvdeFen.Sql.SqlValueExpression(new EvdeFen.Sql.SqlValue(EvdeFen.Sql.SqlValueType.NULL, "NULL")));
							}
							else {
								string text = this.GetContext().GetConverter(false).ToText(value.GetValue());
								row.Add(new EvdeFen.Sql.SqlValueExpression(new EvdeFen.Sql.SqlValue(EvdeFen.Sql.SqlValueType.STRING, text)));
							}
						}
					}
					
					result.Add(row);
				}
			}
			
			return result;
		}
	}
}
