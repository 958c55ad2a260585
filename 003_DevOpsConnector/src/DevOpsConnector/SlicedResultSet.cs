/*
 * Merges rows from a list of SQL query statements into one forward-only result set. The
 * constructor splits the statements into a chain of SliceNode batches. Call Rewind before Next: a
 * node runs its queries only when it becomes current, either one after another or one thread per
 * query. When the result's key columns match the tables' keys, a row whose key values were already
 * seen is dropped. MoveToNextSlice frees the used node's rows and hands its grouping decision and
 * seen-key store to the next node. Also defines the aggregate functions that pick a cast type for
 * their argument, a DISTINCT wrapper that drops repeats within each group, and a one-row dummy
 * result set.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Threading;
using System.Data;
using EvdeFen.Sql;
namespace DevOpsConnector
{
	internal sealed class SlicedResultSet : IResultSet, IPageReader
	{
		/// <summary>
		/// Static, so it is shared by every instance. It matters only when slices are pushed: true
		/// sends each slice through context.ExecuteEvaluated, false through ExecutePushed.
		/// </summary>
		public static bool useSyncExecution = false;

		/// <summary>
		/// Timeout in milliseconds for each wait in FetchQueue.Dequeue, so a waiting consumer
		/// rechecks the finished queue at least this often even without a pulse.
		/// </summary>
		public static int pulseIntervalMs = 1000;

		/// <summary>
		/// First node of the chain and the only one built with needsKeyCheck true, so key grouping
		/// is decided here and later nodes inherit it through PropagateNext.
		/// </summary>
		private SliceNode head = null;
		
		/// <summary>
		/// Node that Next reads from; it stays null until Rewind, so Next returns false before
		/// that.
		/// </summary>
		private SliceNode current = null;

		/// <summary>
		/// Filled by the first GetMetadata call that finds columns; GetColumnCount returns 0 until
		/// then.
		/// </summary>
		private ColumnInfo[] metadata = null;

		public SlicedResultSet(DataAccessBase dataAccess, IDataStatement statement, SQLQuery[] slices, QueryParameterCollection parameters, int maxRows, int code, string batchId, ObjectDictionary settings)
		{
			throw new NotImplementedException("SlicedResultSet over SQLQuery slices");
		}

		void IPageReader.Reset() { throw new NotImplementedException("SlicedResultSet.Reset"); }
		bool IPageReader.HasNext() { throw new NotImplementedException("SlicedResultSet.HasNext"); }
		string IPageReader.GetNextKey() { throw new NotImplementedException("SlicedResultSet.GetNextKey"); }
		ItemList<DataRow2> IPageReader.FetchPage() { throw new NotImplementedException("SlicedResultSet.FetchPage"); }
		ItemList<DataRow2> IPageReader.FetchAllRows() { throw new NotImplementedException("SlicedResultSet.FetchAllRows"); }
		ColumnGroup IPageReader.GetMetadata() { throw new NotImplementedException("SlicedResultSet.GetMetadata"); }
		Exception IPageReader.GetLastError() { throw new NotImplementedException("SlicedResultSet.GetLastError"); }

		/// <summary>
		/// Fills the tail node until TryAddQuery refuses, then appends a fresh node for that query.
		/// For example, with a slice size of 10, 25 queries give nodes of 10, 10 and 5. No query
		/// runs here.
		/// </summary>
		public SlicedResultSet(ItemList<SqlQueryStatement> queries, IDataAccess dataAccess, ConnectionContext context, QueryParameterCollection parameters, int maxRows, CommandContext commandContext, bool pushSlices)
		{
			head = new SliceNode(dataAccess, context, parameters, maxRows, commandContext, pushSlices, true);
			SliceNode tail = head;
			ItemEnumerator<SqlQueryStatement> enumerator = queries.GetIterator();
			try
			{
				while (enumerator.MoveNext())
				{
					SqlQueryStatement query = enumerator.Current;
					if (!tail.TryAddQuery(query))
					{
						tail = tail.SetNext(new SliceNode(dataAccess, context, parameters, maxRows, commandContext, pushSlices, false));
						// A fresh node holds no queries, so this add succeeds whenever a size
						// limit is in force.
						tail.TryAddQuery(query);
					}
				}
			}
			finally
			{
				if (enumerator != null)
				{
					((IDisposable)enumerator).Dispose();
				}
			}
		}
		/// <summary>
		/// One batch of queries, the rows buffered from them and a cursor over those rows, linked
		/// to the next batch through next.
		/// </summary>
		private sealed class SliceNode
		{
			private ItemList<SqlQueryStatement> queries = new ItemList<SqlQueryStatement>();
			private ItemList<Object[]> rows = new ItemList<Object[]>();
			private ConnectionContext context = null;
			private IDataAccess dataAccess = null;
			private QueryParameterCollection parameters = null;
			private int maxRows = 0;
			private CommandContext commandContext = null;
			private ColumnInfo[] columns = null;
			private bool exhausted = false;
			private bool groupByKey = false;
			private bool needsKeyCheck = false;
			/// <summary>
			/// -1 means before the first row; StartFetch sets it back to -1 after each fetch.
			/// </summary>
			private int rowIndex = -1;
			private SliceNode next = null;
			private bool pushSlices = false;
			private bool throwsKeyNotFound = false;
			/// <summary>
			/// Stays 10 unless page settings supply a value; 0 or less lets TryAddQuery accept any
			/// number of queries.
			/// </summary>
			private int maxSliceSize = 10;
			private bool asyncSlicing = false;
			/// <summary>
			/// Maps a key hash to every list of key values kept under that hash, so equal hashes
			/// with different values are told apart. PropagateNext passes this same dictionary to
			/// later nodes, so a repeat found in a later slice is dropped too.
			/// </summary>
			private Dictionary<int, List<List<Object>>> seenKeyValues = new Dictionary<int, List<List<Object>>>();
			/// <summary>
			/// Returns false when a list in the hash bucket equals keyValues element by element
			/// (Object.Equals over the stored list's length). Otherwise it records keyValues and
			/// returns true.
			/// </summary>
			private bool AddSeenKey(int keyHash, List<Object> keyValues)
			{
				List<List<Object>> known;
				if (!seenKeyValues.TryGetValue(keyHash, out known))
				{
					known = new List<List<Object>>();
					seenKeyValues[keyHash] = known;
				}
				foreach (List<Object> other in known)
				{
					bool same = true;
					for (int i = 0; i < other.Count && same; i++)
					{
						same = Object.Equals(other[i], keyValues[i]);
					}
					if (same)
					{
						return false;
					}
				}
				known.Add(keyValues);
				return true;
			}
			public SliceNode(IDataAccess dataAccess, ConnectionContext context, QueryParameterCollection parameters, int maxRows, CommandContext commandContext, bool pushSlices, bool needsKeyCheck)
			{
				this.context = context;
				this.dataAccess = dataAccess;
				this.parameters = parameters;
				this.maxRows = maxRows;
				this.commandContext = commandContext;
				this.pushSlices = pushSlices;
				this.needsKeyCheck = needsKeyCheck;
				// With no page settings, asyncSlicing stays false and maxSliceSize stays 10.
				ContextInfo pageSettings = this.context.GetPageSettings();
				if (pageSettings != null)
				{
					asyncSlicing = pageSettings.P();
					maxSliceSize = pageSettings.F();
				}
				// Read once per node; ExecuteSlice uses it to choose between rethrowing a
				// key-not-found failure and skipping that slice.
				throwsKeyNotFound = this.context.GetConnection().Vf("ThrowsKeyNotFound", false);
				next = null;
			}
			/// <summary>
			/// Sets groupByKey only when the result's key-column count equals the table key-column
			/// count. For example, 2 result keys against 2 table keys groups; 2 against 3 does not.
			/// Needs columns to be set already and runs once per node, since it clears
			/// needsKeyCheck.
			/// </summary>
			private void DetectKeyGrouping(SqlQueryStatement query)
			{
				if (!needsKeyCheck)
				{
					return;
				}
				int resultKeyCount = 0;
				for (int index = 0; index < columns.Length; index++)
				{
					if (columns[index].GetIsKey())
					{
						resultKeyCount++;
					}
				}
				if (resultKeyCount > 0)
				{
					int tableKeyCount = 0;
					SqlTable table = query.GetTable();
					DataConnection connection = context.GetConnection();
					while (table != null)
					{
						// A table with a join is skipped and the walk moves to the joined table,
						// so only the last table of the chain has its key columns counted.
						if (!table.HasJoin())
						{
							ColumnInfo[] tableColumns = connection.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
							foreach (ColumnInfo column in tableColumns)
							{
								if (column.GetIsKey())
								{
									tableKeyCount++;
								}
							}
						}
						table = table.HasJoin() ? table.GetJoin().GetTable() : null;
					}
					groupByKey = (resultKeyCount == tableKeyCount);
				}
				else
				{
					groupByKey = false;
				}
				needsKeyCheck = false;
			}
			/// <summary>
			/// Chooses among three paths: context.ExecuteQuery when slices are not pushed,
			/// ExecuteEvaluated when pushed with useSyncExecution, otherwise ExecutePushed. A null
			/// return means the slice is skipped by the callers.
			/// </summary>
			private IResultSet ExecuteSlice(SqlQueryStatement query, int sliceIndex)
			{
				SqlParser parser = new SqlParser(query);
				DataStatement statement = context.WrapStatement(commandContext.oD().rp(), parser, commandContext.oD().rW());
				try
				{
					return (!pushSlices) ? context.ExecuteQuery(statement, parameters, maxRows) : (SlicedResultSet.useSyncExecution ? context.ExecuteEvaluated(statement, parameters, maxRows, false) : ExecutePushed(statement, sliceIndex++));
				}
				catch (DataAccessException error)
				{
					// When the StringUtil.bs test against KeyNotFoundError passes and
					// throwsKeyNotFound is false, the slice yields no rows instead of failing;
					// every other DataAccessException is rethrown.
					if (StringUtil.bs(error, typeof(KeyNotFoundError)) && !throwsKeyNotFound)
					{
						return null;
					}
					throw error;
				}
			}
			/// <summary>
			/// Runs one query on its own thread and keeps either its result or its exception, so
			/// nothing escapes the thread. SetQueue must come before Run; FetchQueue.Start does
			/// both in that order.
			/// </summary>
			private sealed class SliceFetcher
			{
				private int index;
				private SqlQueryStatement query;
				private SliceNode owner;
				private FetchQueue queue;
				private IResultSet result = null;
				private Exception error = null;
				public SliceFetcher(int index, SqlQueryStatement query, SliceNode owner)
				{
					this.index = index;
					this.query = query;
					this.owner = owner;
				}
				public void Run()
				{
					try
					{
						result = owner.ExecuteSlice(query, index);
					}
					catch (Exception ex)
					{
						error = ex;
					}
					// Reached on success and failure alike, so Dequeue receives exactly one entry
					// for each started fetcher.
					queue.Enqueue(this);
				}
				public Exception GetError()
				{
					return error;
				}
				public SqlQueryStatement GetQuery2()
				{
					return query;
				}
				public IResultSet GetResult()
				{
					return result;
				}
				public void SetQueue(FetchQueue queue)
				{
					this.queue = queue;
				}
			}
			/// <summary>
			/// Counts started fetchers and collects finished ones under one lock. Dequeue hands
			/// them out in completion order and returns null once every started one has been taken.
			/// </summary>
			private sealed class FetchQueue
			{
				private object sync = new object();
				private int pending = 0;
				private static void WaitForSignal(object lockObject, int intervals)
				{
					// Monitor.Wait releases the lock while waiting, letting Enqueue add work, and
					// takes the lock back before returning, whether pulsed or timed out.
					System.Threading.Monitor.Wait(lockObject, intervals * SlicedResultSet.pulseIntervalMs);
				}
				private static void Signal(object lockObject)
				{
					System.Threading.Monitor.Pulse(lockObject);
				}
				private Queue<SliceFetcher> finished = new Queue<SliceFetcher>();
				public void Start(SliceFetcher fetcher)
				{
					fetcher.SetQueue(this);
					Thread thread = new Thread(fetcher.Run);
					// The count rises before the thread starts, so the fetcher is already counted
					// when Dequeue checks pending.
					lock (sync)
					{
						pending++;
					}
					thread.Start();
				}
				public SliceFetcher Dequeue()
				{
					lock (sync)
					{
						if (pending <= 0)
						{
							return null;
						}
						try
						{
							// A timeout can return with nothing finished, so the emptiness check
							// repeats until an entry arrives.
							while (finished.Count == 0)
							{
								WaitForSignal(sync, 1);
							}
							return finished.Dequeue();
						}
						finally
						{
							// Runs once per successful dequeue, so pending drops to 0 after the
							// last started fetcher is handed out.
							pending--;
						}
					}
				}
				public void Enqueue(SliceFetcher fetcher)
				{
					lock (sync)
					{
						finished.Enqueue(fetcher);
						Signal(sync);
					}
				}
			}
			/// <summary>
			/// Copies every row of one result set into the node's buffer, dropping keyed repeats,
			/// and closes the result set even when reading throws.
			/// </summary>
			private void ReadRows(SqlQueryStatement query, IResultSet resultSet, HashSet<int> seenKeys)
			{
				try
				{
					// Columns come from the first result set only; later result sets are read with
					// that same column count.
					if (columns == null)
					{
						columns = resultSet.GetMetadata();
						DetectKeyGrouping(query);
						if (ExecutionModel.TraceEnabled)
						{
							if (groupByKey)
							{
								SqlTextBuilder keyNames = new SqlTextBuilder();
								for (int index = 0; index < columns.Length; index++)
								{
									if (columns[index].GetIsKey())
									{
										if (keyNames.L() > 0)
										{
											keyNames.Uj("|");
										}
										keyNames.Uj(columns[index].GetColumnName());
									}
								}
								Console.Out.WriteLine("*** Sliced result set will be grouped by key value: " + keyNames + " ***");
							}
							else
							{
								Console.Out.WriteLine("*** Sliced result set will be fully united [unknown key value to group by] ***");
							}
						}
					}
					while (resultSet.Next())
					{
						Object[] row = new Object[columns.Length];
						// Key hash starts at 1 and folds key columns as 31*h + hash, so two key
						// values a,b give 31*(31+a)+b. A row whose hash stays 1 (no grouping, or
						// keys that hash out to 1) is always kept; otherwise only a repeat of the
						// same key values drops the later row.
						int keyHash = 1;
						List<Object> keyValues = new List<Object>();
						for (int index = 0; index < columns.Length; index++)
						{
							Object value = resultSet.GetValue(index);
							row[index] = value;
							if (groupByKey && columns[index].GetIsKey())
							{
								keyHash = 31 * keyHash + ((value == null) ? 0 : value.GetHashCode());
								keyValues.Add(value);
							}
						}
						if (keyHash == 1)
						{
							rows.Add(row);
						}
						else
						{
							// Rows repeated across slices are dropped as well, because the key
							// store is shared down the chain; seenKeys records only the hashes of
							// kept rows.
							if (AddSeenKey(keyHash, keyValues))
							{
								rows.Add(row);
								seenKeys.Add(keyHash);
							}
						}
					}
				}
				finally
				{
					resultSet.Close();
				}
			}
			/// <summary>
			/// Runs the batch in order and reads each result before starting the next query, so
			/// rows keep query order; null results are skipped.
			/// </summary>
			private void FetchSynchronously(HashSet<int> seenKeys)
			{
				for (int index = 0; index < queries.GetCount(); index++)
				{
					SqlQueryStatement query = queries.ItemAt(index);
					IResultSet resultSet = ExecuteSlice(query, index);
					if (resultSet != null)
					{
						ReadRows(query, resultSet, seenKeys);
					}
				}
			}
			/// <summary>
			/// Starts one thread per query, then reads results in the order they finish, so row
			/// order across queries follows completion. Failures are collected while the remaining
			/// fetchers are still drained; afterwards one Exception is thrown whose message joins
			/// each error's message with newlines.
			/// </summary>
			private void FetchAsynchronously(HashSet<int> seenKeys)
			{
				FetchQueue queue = new FetchQueue();
				for (int index = 0; index < queries.GetCount(); index++)
				{
					queue.Start(new SliceFetcher(index, queries.ItemAt(index), this));
				}
				ItemList<Exception> errors = null;
				while (true)
				{
					try
					{
						SliceFetcher fetcher = queue.Dequeue();
						if (fetcher == null)
						{
							break;
						}
						if (fetcher.GetError() != null)
						{
							// Thrown into the local catch so the error is recorded and the loop
							// keeps consuming the remaining fetchers.
							throw fetcher.GetError();
						}
						if (fetcher.GetResult() != null)
						{
							ReadRows(fetcher.GetQuery2(), fetcher.GetResult(), seenKeys);
						}
					}
					catch (Exception ex)
					{
						if (errors == null)
						{
							errors = new ItemList<Exception>();
						}
						errors.Add(ex);
					}
				}
				if (errors != null)
				{
					SqlTextBuilder messages = new SqlTextBuilder();
					ItemEnumerator<Exception> enumerator = errors.GetIterator();
					try
					{
						while (enumerator.MoveNext())
						{
							Exception ex = enumerator.Current;
							String message = ex.Message;
							// Falls back to ToString when an exception has no message.
							messages.Uj(message == null ? ex.ToString() : message).Uj("\n");
						}
					}
					finally
					{
						if (enumerator != null)
						{
							((IDisposable)enumerator).Dispose();
						}
					}
					throw new Exception(messages.ToString());
				}
			}
			/// <summary>
			/// Queries run only while the buffer is empty and the node is not marked exhausted. A
			/// fetch that yields no rows sets exhausted, so an empty slice is not run again; after
			/// ClearRows, a node that had rows fetches again.
			/// </summary>
			private void FetchIfNeeded(HashSet<int> seenKeys)
			{
				if (rows.GetCount() > 0 || exhausted)
				{
					return;
				}
				if (ExecutionModel.TraceEnabled)
				{
					ExecutionModel.TraceMessage("*** Slicing " + (asyncSlicing ? "asynchronously" : "synchronously") + " ***");
				}
				if (asyncSlicing)
				{
					FetchAsynchronously(seenKeys);
				}
				else
				{
					FetchSynchronously(seenKeys);
				}
				exhausted = (rows.GetCount() == 0);
			}
			/// <summary>
			/// Goes through dataAccess instead of context; sliceIndex only appears in the trace
			/// line.
			/// </summary>
			private IResultSet ExecutePushed(IDataStatement statement, int sliceIndex)
			{
				if (ExecutionModel.TraceEnabled)
				{
					ExecutionModel.TraceMessage("*** Pushed query slice (" + sliceIndex + ") *** " + statement.GetQuery().GetQuery().GetStatement());
				}
				return dataAccess.ExecuteQuery(statement, parameters, maxRows);
			}
			public void ClearRows()
			{
				rows.Clear();
			}
			public SliceNode SetNext(SliceNode node)
			{
				next = node;
				return next;
			}
			public SliceNode GetNext()
			{
				return next;
			}
			public bool TryAddQuery(SqlQueryStatement query)
			{
				if (maxSliceSize <= 0 || queries.GetCount() < maxSliceSize)
				{
					queries.Add(query);
					return true;
				}
				return false;
			}
			/// <summary>
			/// Always returns true, even with no rows; Next then finds no row and moves to the
			/// following slice.
			/// </summary>
			public bool StartFetch(HashSet<int> seenKeys)
			{
				FetchIfNeeded(seenKeys);
				rowIndex = -1;
				return true;
			}
			public bool MoveNextRow()
			{
				if (rowIndex + 1 >= rows.GetCount())
				{
					return false;
				}
				rowIndex++;
				return true;
			}
			/// <summary>
			/// Clears this node's rows and its key store. The store can be shared with other nodes,
			/// so their recorded keys are cleared as well.
			/// </summary>
			public void Reset()
			{
				ClearRows();
				seenKeyValues.Clear();
			}
			public ColumnInfo[] GetColumns()
			{
				return columns;
			}
			public void AddWatcher(INextPageWatcher watcher)
			{
			}
			/// <summary>
			/// Returns null when the cursor is past the buffered rows; otherwise the value in that
			/// column of the current row.
			/// </summary>
			public Object GetRowValue(int column)
			{
				return (rowIndex >= rows.GetCount()) ? null : rows.ItemAt(rowIndex)[column];
			}
			/// <summary>
			/// The row argument is ignored; the current row is read.
			/// </summary>
			public Object GetRowValueAt(int column, int row)
			{
				return GetRowValue(column);
			}
			public int CountRows()
			{
				return rows.GetCount();
			}
			/// <summary>
			/// Later nodes skip key detection, so the grouping decision and the shared key store
			/// are copied forward before the next node fetches.
			/// </summary>
			public SliceNode PropagateNext()
			{
				if (next != null)
				{
					next.groupByKey = groupByKey;
					next.seenKeyValues = seenKeyValues;
				}
				return next;
			}
		}
		/// <summary>
		/// Hashes of kept keyed rows from all nodes; Close empties it.
		/// </summary>
		private HashSet<int> seenKeys = new HashSet<int>();
		public bool Previous()
		{
			return false;
		}

		/// <summary>
		/// Reads the next row of the current node, otherwise moves on and fetches the following
		/// node. It keeps looping so that nodes with no rows are passed over, and returns false at
		/// the end of the chain.
		/// </summary>
		public bool Next()
		{
			while (current != null)
			{
				if (current.MoveNextRow())
				{
					return true;
				}
				if (!MoveToNextSlice())
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Only -1 is accepted, and it means Rewind; any other row returns false.
		/// </summary>
		public bool Absolute(int row)
		{
			return row == -1 ? Rewind() : false;
		}

		/// <summary>
		/// Empties every node's buffer and key store but keeps the chain, so a later Rewind runs
		/// the queries again.
		/// </summary>
		public void Close()
		{
			seenKeys.Clear();
			SliceNode node = head;
			while (node != null)
			{
				node.Reset();
				node = node.GetNext();
			}
		}

		/// <summary>
		/// The head's columns exist only after it has read a result set, so this is null before
		/// Rewind; a null answer is not cached.
		/// </summary>
		public ColumnInfo[] GetMetadata()
		{
			if (metadata != null)
			{
				return metadata;
			}
			metadata = head.GetColumns();
			return metadata;
		}

		public Object GetValue(int column)
		{
			return current.GetRowValue(column);
		}

		public Object GetValue(int column, int row)
		{
			return current.GetRowValueAt(column, row);
		}

		public int GetColumnCount()
		{
			return (metadata == null) ? 0 : metadata.Length;
		}

		public int GetRowsAffected()
		{
			int count = 0;
			SliceNode node = head;
			while (node != null)
			{
				count = node.CountRows();
				node = node.GetNext();
			}
			return count;
		}

		public void AddNextPageWatcher(INextPageWatcher watcher)
		{
			SliceNode node = head;
			while (node != null)
			{
				node.AddWatcher(watcher);
				node = node.GetNext();
			}
		}

		/// <summary>
		/// When reading had moved past the head, everything is cleared first and the head fetches
		/// afresh. If current is already the head, its buffered rows are kept and replayed.
		/// </summary>
		public bool Rewind()
		{
			if (current != head)
			{
				Close();
			}
			current = head;
			return head != null && head.StartFetch(seenKeys);
		}

		/// <summary>
		/// Frees the finished node's rows before moving on. It expects current to be non-null,
		/// which Next ensures.
		/// </summary>
		public bool MoveToNextSlice()
		{
			current.ClearRows();
			current = current.PropagateNext();
			return current != null && current.StartFetch(seenKeys);
		}
	}
	/// <summary>
	/// Holds one child binding set through Ho and forwards most calls to it. Results from inner.KC
	/// go through ApplyDistinct, and results from the child's Kf go through ApplyPassThrough.
	/// </summary>
	internal abstract class ExpressionWrapper : ExpressionBase
	{
		private ColumnBinding inner = null;
		private ItemList<ColumnBinding> children = null;
		protected abstract ResultValue ApplyDistinct(ResultValue p0);
		protected abstract ResultValue ApplyPassThrough(ResultValue p0);
		protected ExpressionWrapper(string name, RowContext rowContext) : base(name, rowContext)
		{
		}
		protected RowContext GetInner()
		{
			return (RowContext)inner;
		}

		public override void Ho(ColumnBinding parent, ColumnBinding child)
		{
			inner = child;
			children = null;
		}

		/// <summary>
		/// Built on first use and rebuilt after Ho replaces the child; returns null when there is
		/// no child.
		/// </summary>
		public override ItemList<ColumnBinding> Wp()
		{
			if (children != null)
			{
				return children;
			}
			if (inner != null)
			{
				children = new ItemList<ColumnBinding>();
				children.Add(inner);
			}
			return children;
		}

		public override bool WH()
		{
			return inner.WH();
		}

		public override String WU()
		{
			return inner.WU();
		}

		public override void KQ(CommandContext commandContext)
		{
			inner.KQ(commandContext);
		}

		protected override ResultValue WH(ReaderRequest request)
		{
			return ApplyDistinct(inner.KC(request));
		}

		public override ResultValue Kf(ReaderRequest request)
		{
			return ApplyPassThrough(((RowContext)inner).Kf(request));
		}

		/// <summary>
		/// With no child, falls back to R.
		/// </summary>
		protected override ColumnInfo HD(int column, int row)
		{
			return (inner == null) ? R(column) : inner.HY(column, row);
		}
	}
	/// <summary>
	/// Base for one-argument aggregates. Prepare throws unless exactly one argument is given, then
	/// prefers a cast typed from the argument's dynamic binding, and otherwise casts its static
	/// value or SQL null.
	/// </summary>
	internal abstract class AggregateFunctionBase : FunctionBase
	{
		public static string AvgName = "AVG";

		public static string StdevName = "STDEV";

		public static string StdevpName = "STDEVP";

		public static string VarName = "VAR";

		public static string VarpName = "VARP";

		public static string MedianName = "MEDIAN";

		public static string SumName = "SUM";

		public static string MaxName = "MAX";

		public static string MinName = "MIN";

		public static string CountName = "COUNT";

		public static string CountBigName = "COUNT_BIG";

		protected AggregateFunctionBase(String name, int dataType) : base(name, dataType, 1, 1)
		{
		}
		/// <summary>
		/// Passes -99 as the data type; such functions take their type from GetDynamicArgument.
		/// </summary>
		protected AggregateFunctionBase(String name) : base(name, -99, 1, 1)
		{
		}
		/// <summary>
		/// Builds result metadata named after the function, keeping the bound column's data type
		/// and size; returns null when the argument has no dynamic binding.
		/// </summary>
		protected virtual IFunctionArg GetDynamicArgument(IFunctionArg[] args)
		{
			ColumnInfo binding = args[0].GetDynamicBinding();
			if (binding == null)
			{
				return null;
			}
			return new CastArgument(new MetaInfo(-1, "", "", "", "", GetName(), GetName(), binding.GetDataType(), 0, binding.GetColumnSize(), 0, 0, false, false, false, true, true, false, false, null, null, null), null);
		}

		public override bool Hp()
		{
			return true;
		}

		public override Object Evaluate(FunctionEvaluationContext context, Object[] args)
		{
			return null;
		}

		public override bool IsServerSideFunction()
		{
			return true;
		}

		public override bool IsAggregateFunction()
		{
			return true;
		}

		public override IFunctionArg Prepare(IFunctionArg[] args)
		{
			if (args.Length != 1)
			{
				throw new Exception("Wrong list of parameters in the aggregate function " + GetName());
			}
			IFunctionArg dynamicArgument = GetDynamicArgument(args);
			if (dynamicArgument != null)
			{
				return dynamicArgument;
			}
			SqlValue staticValue = args[0].GetStaticBinding();
			if (staticValue == null)
			{
				staticValue = SqlValue.GetNullValueInstance();
			}
			return new CastArgument(null, staticValue);
		}
	}
	/// <summary>
	/// Visit calls VisitCore only for a non-null visitor and rethrows any exception unchanged.
	/// </summary>
	internal abstract class VisitorHost<TNode> : VisitableBase<TNode>
	{
		private VisitableBase<TNode> handler = null;
		protected abstract void VisitCore<TResult>(Visitor<TResult, TNode> p0);
		public VisitorHost(VisitableBase<TNode> handler)
		{
			this.handler = handler;
		}
		public void Visit<TResult>(Visitor<TResult, TNode> visitor)
		{
			try
			{
				if (visitor != null)
				{
					VisitCore(visitor);
				}
			}
			catch (Exception)
			{
				throw;
			}
		}
		public VisitableBase<TNode> GetHandler()
		{
			return handler;
		}
	}
	internal sealed class CountFunction : AggregateFunctionBase
	{
		/// <summary>
		/// Passes fixed data type 11 to the base constructor.
		/// </summary>
		public CountFunction() : base(AggregateFunctionBase.CountName, 11)
		{
		}
		internal static int[] columnTypeMap;

	}
	internal sealed class CountBigFunction : AggregateFunctionBase
	{
		public CountBigFunction() : base(AggregateFunctionBase.CountBigName, 12)
		{
		}
	}
	internal sealed class SumFunction : AggregateFunctionBase
	{
		public SumFunction() : base(AggregateFunctionBase.SumName)
		{
		}
		/// <summary>
		/// Changes the bound type before building the cast: 2 becomes 11, and 10 or 11 become 12;
		/// any other type is kept. For example, a column of type 2 yields a cast to 11.
		/// </summary>
		protected override IFunctionArg GetDynamicArgument(IFunctionArg[] args)
		{
			ColumnInfo binding = args[0].GetDynamicBinding();
			if (binding == null)
			{
				return null;
			}
			int dataType = binding.GetDataType();
			switch (dataType)
			{
				case 2:
				{
					dataType = 11;
					break;
				}
				case 10:
				case 11:
				{
					dataType = 12;
					break;
				}
			}
			return new CastArgument(new MetaInfo(-1, "", "", "", "", GetName(), GetName(), dataType, 0, binding.GetColumnSize(), 0, 0, false, false, false, true, true, false, false, null, null, null), null);
		}
	}
	internal class NumericAggregateFunction : AggregateFunctionBase
	{
		public NumericAggregateFunction() : base(AggregateFunctionBase.AvgName)
		{
		}
		protected NumericAggregateFunction(String name) : base(name)
		{
		}
		/// <summary>
		/// Type 7 is kept and any other type becomes 8, so AVG and its subclasses cast to one of
		/// those two.
		/// </summary>
		protected override IFunctionArg GetDynamicArgument(IFunctionArg[] args)
		{
			ColumnInfo binding = args[0].GetDynamicBinding();
			if (binding == null)
			{
				return null;
			}
			int dataType = binding.GetDataType();
			switch (dataType)
			{
				case 7:
				{}
					break;
				default:
				{
					dataType = 8;
					break;
				}
			}
			return new CastArgument(new MetaInfo(-1, "", "", "", "", GetName(), GetName(), dataType, 0, binding.GetColumnSize(), 0, 0, false, false, false, true, true, false, false, null, null, null), null);
		}
	}
	/// <summary>
	/// Differs from its base only by the function name passed up.
	/// </summary>
	internal sealed class MedianFunction : NumericAggregateFunction
	{
		public MedianFunction() : base(AggregateFunctionBase.MedianName)
		{
		}
	}
	internal sealed class StdevFunction : NumericAggregateFunction
	{
		public StdevFunction() : base(AggregateFunctionBase.StdevName)
		{
		}
	}
	internal sealed class StdevpFunction : NumericAggregateFunction
	{
		public StdevpFunction() : base(AggregateFunctionBase.StdevpName)
		{
		}
	}
	internal sealed class VarFunction : NumericAggregateFunction
	{
		public VarFunction() : base(AggregateFunctionBase.VarName)
		{
		}
	}
	internal sealed class VarpFunction : NumericAggregateFunction
	{
		public VarpFunction() : base(AggregateFunctionBase.VarpName)
		{
		}
	}
	/// <summary>
	/// Uses the base rule, so the cast keeps the argument's own data type.
	/// </summary>
	internal sealed class MinFunction : AggregateFunctionBase
	{
		public MinFunction() : base(AggregateFunctionBase.MinName)
		{
		}
	}
	internal sealed class MaxFunction : AggregateFunctionBase
	{
		public MaxFunction() : base(AggregateFunctionBase.MaxName)
		{
		}
	}
	/// <summary>
	/// Lets each value through only the first time it appears within a group; repeats, null values
	/// and values for which Km is true come back as emptyValue.
	/// </summary>
	internal class DistinctExpression : ExpressionWrapper
	{
		/// <summary>
		/// Keyed by the group's oV value. KQ empties each inner set but keeps the groups.
		/// </summary>
		private CacheDictionary<int, CacheDictionary<Object, Object>> seenByGroup = new CacheDictionary<int, CacheDictionary<Object, Object>>();
		private static ResultValue emptyValue = CellDefaults.P;
		private static ReaderRequest defaultGroup = new IntegerKey(0);
		public DistinctExpression(SqlFormulaColumn column, RowContext rowContext) : base("DISTINCT", rowContext)
		{
			Kl(column);
		}
		/// <summary>
		/// Rejects a boundary child whose oB is "*" (compared ignoring case), which is how DISTINCT
		/// * fails.
		/// </summary>
		public override void Ho(ColumnBinding parent, ColumnBinding child)
		{
			if (child != null && child is IBoundary)
			{
				if (StringHelpers.EqualsIgnoreCase(((IBoundary)child).oB(), "*"))
				{
					throw new Exception("Incorrect syntax near '*': " + WV());
				}
			}
			base.Ho(parent, child);
		}
		public override void KQ(CommandContext commandContext)
		{
			base.KQ(commandContext);
			foreach (CacheDictionary<Object, Object> seenValues in seenByGroup.Values)
			{
				seenValues.Clear();
			}
		}
		public override void Ke(int value)
		{
			if (Wx() != null)
			{
				Wx().Ke(value);
			}
		}
		protected override ResultValue ApplyDistinct(ResultValue value)
		{
			if (value == null || value.Km())
			{
				return emptyValue;
			}
			// Uses the group from Wx when Wx().WW() holds; otherwise every value falls into the
			// shared group keyed 0.
			ReaderRequest group = (Wx() != null && Wx().WW()) ? ((GroupNode)Wx()).Wf() : defaultGroup;
			if (!seenByGroup.ContainsKey(group.oV()))
			{
				seenByGroup.c(group.oV(), new CacheDictionary<Object, Object>());
			}
			CacheDictionary<Object, Object> seenValues = seenByGroup.P(group.oV());
			if (seenValues.ContainsKey(value.Kf()))
			{
				return emptyValue;
			}
			seenValues.c(value.Kf(), emptyValue);
			return value;
		}
		protected override ResultValue ApplyPassThrough(ResultValue value)
		{
			return value;
		}
	}
	/// <summary>
	/// Single-row, single-column result set: one column named id from #DUMMY holding "1".
	/// </summary>
	internal class DummyResultSet : IResultSet
	{
		public static DummyResultSet Create()
		{
			return new DummyResultSet();
		}

		private int position = -1;

		private object[] rows = null;

		private DummyResultSet()
		{
			rows = new Object[1];
			rows[0] = new Object[1] { "1" };
			columns = new ColumnInfo[1] { MetaInfo.CreateFrom(0, "#DUMMY", "#DUMMY", "id", "id", new ColumnInfo("id", 16, 0)) };
		}
		private ColumnInfo[] columns = null;
		public static bool IsDummyTable(SqlTable table)
		{
			return IsDummyName(table.GetName());
		}

		public static bool IsDummyName(String name)
		{
			// Matches any name ending in #DUMMY; null never matches.
			return name != null && name.EndsWith("#DUMMY");
		}

		public static IResultSet CreateDummy()
		{
			return (IResultSet)Create();
		}

		public bool Previous()
		{
			return false;
		}

		public bool Next()
		{
			// True only on the first call after construction or Absolute(-1). Later calls return
			// false while position keeps growing.
			return ++position == 0;
		}

		public bool Absolute(int row)
		{
			if (row == -1)
			{
				position = -1;
				return true;
			}
			return false;
		}

		public void Close()
		{
		}

		public ColumnInfo[] GetMetadata()
		{
			return columns;
		}

		public Object GetValue(int column)
		{
			// Returns the single row's value whatever the position; a column outside the range
			// gives null.
			return (column >= 0 && column < GetColumnCount()) ? ((Object[])rows[0])[column] : null;
		}

		public Object GetValue(int column, int row)
		{
			return (column >= 0 && column < GetColumnCount()) ? ((Object[])rows[0])[column] : null;
		}

		public int GetColumnCount()
		{
			return columns.Length;
		}

		public int GetRowsAffected()
		{
			return -1;
		}

		public void AddNextPageWatcher(INextPageWatcher watcher)
		{
		}
	}
}
