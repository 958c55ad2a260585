/*
 * Wraps the first batch manager found on the connection's data-access chain and adds logging and
 * transaction handling around it. AddBatch logs each distinct statement text once and, at high
 * verbosity, logs the query and its parameters. When verbosity is 2 or more, AddBatch also records
 * every added operation by statement type and table. ExecuteBatch can switch autocommit off for
 * the run, commit on success and roll back on failure. It then summarises the recorded entries per
 * table, using the inner manager's per-index row counts and errors. Without an inner manager,
 * adding does nothing, execution returns an empty array and the count and row queries return 0 or
 * null.
 */
using System;

using EvdeFen.Sql;

namespace DevOpsConnector
{
	internal class BatchOperationManager : IBatchOperationMgr
	{
		private DevOpsConnection connection;

		/// <summary>
		/// Counts completed ExecuteBatch calls; it starts at 1 and rises by one in the finally
		/// block, so it changes even when execution throws.
		/// </summary>
		internal int Generation = 1;

		/// <summary>
		/// Recorded operations grouped by statement type, filled only when a logger exists and
		/// verbosity is at least 2; it is cleared by ClearBatch and after every ExecuteBatch.
		/// </summary>
		private CacheDictionary<StatementType, ItemList<BatchEntry>> batchEntries = new CacheDictionary<StatementType, ItemList<BatchEntry>>();

		private IBatchOperationMgr innerManager;

		/// <summary>
		/// Original statement texts already logged; it is used as a set, and only ClearBatch
		/// empties it.
		/// </summary>
		private CacheDictionary<string, string> loggedStatements;

		/// <summary>
		/// Read from the connection property, falling back to the DisableAutoCommitInBatch option,
		/// which itself defaults to true.
		/// </summary>
		private bool disableAutoCommit;

		private ILogger logger;

		private int logVerbosity;

		public BatchOperationManager(DevOpsConnection devOpsConnection)
		{
			connection = devOpsConnection;
			loggedStatements = new CacheDictionary<string, string>();
			// A failure while searching the chain is swallowed and leaves innerManager null, which
			// turns every batch call into a no-op.
			try
			{
				innerManager = FindBatchManager(devOpsConnection);
			}
			catch (Exception)
			{
			}
			disableAutoCommit = connection.GetBoolConnectionProperty("DisableAutoCommitInBatch", connection.GetBoolOption(DbOptions.DisableAutoCommitInBatch, true));
			logVerbosity = connection.GetLogVerbosity();
			logger = connection.GetLogger();
			if (logger != null && logVerbosity >= 2)
			{
				batchEntries = new CacheDictionary<StatementType, ItemList<BatchEntry>>();
			}
		}

		private void RecordEntry(SqlParser parser)
		{
			// Called just after innerManager.AddBatch, so count minus one is the index of the
			// operation just added; for example, a count of 3 gives index 2.
			int validBatchCount = innerManager.GetBatchCount() - 1;
			StatementType statementType = parser.GetStatementType();
			SqlTable table = (parser.GetStatement() == null) ? null : parser.GetStatement().GetTable();
			if (!batchEntries.ContainsKey(statementType))
			{
				batchEntries.Put(statementType, new ItemList<BatchEntry>());
			}
			batchEntries.Get(statementType).Add(new BatchEntry(validBatchCount, table));
		}

		/// <summary>
		/// The conversion log comes before the inner call, and the entry is recorded after it, so
		/// RecordEntry sees the updated count.
		/// </summary>
		public void AddBatch(SqlParser parser)
		{
			if (innerManager != null)
			{
				LogStatementOnce(parser);
				if (logger != null && logVerbosity >= 4)
				{
					SqlTextBuilder builder = new SqlTextBuilder();
					builder.Append("Executing general addbatch operation.");
					builder.Append(" Query:");
					builder.Append(parser.GetStatement().ToString());
					builder.Append(".");
					connection.LogMessageSimple(builder.ToString(), 4);
				}
				innerManager.AddBatch(parser);
				if (logger != null && logVerbosity >= 2)
				{
					RecordEntry(parser);
				}
			}
		}

		public void AddBatch(SqlParser parser, QueryParameterCollection parameters)
		{
			if (innerManager != null)
			{
				LogStatementOnce(parser);
				if (logger != null && logVerbosity >= 4)
				{
					SqlTextBuilder builder = new SqlTextBuilder();
					builder.Append("Executing general addbatch operation.");
					builder.Append(" Query:");
					builder.Append(parser.GetStatement().ToString());
					builder.Append(".");
					connection.LogMessageSimple(builder.ToString(), 4);
				}
				innerManager.AddBatch(parser, parameters);
				// Each value is written after a comma except the first; a null becomes [null] and
				// the explicit-null sentinel becomes EXPLICIT_NULL, so values 5 and null log as
				// "Parameters:5,[null].".
				if (logger != null && logVerbosity >= 4)
				{
					SqlTextBuilder builder2 = new SqlTextBuilder();
					builder2.Append("Inserted data. Parameters:");
					for (int i = 0; i < parameters.Size(); i++)
					{
						if (i != 0)
						{
							builder2.Append(",");
						}
						QueryParameter queryParameter = parameters.Get(i);
						object value = queryParameter.GetOriginalValue();
						if (value == null)
						{
							builder2.Append("[null]");
							continue;
						}
						if (value == NullSentinels.ExplicitNull)
						{
							builder2.Append("EXPLICIT_NULL");
							continue;
						}
						builder2.Append(value);
					}
					builder2.Append(".");
					connection.LogMessageSimple(builder2.ToString(), 4);
				}
				if (logger != null && logVerbosity >= 2)
				{
					RecordEntry(parser);
				}
			}
		}

		/// <summary>
		/// Resets the once-only statement log as well, so after this call each statement text is
		/// logged again the next time it is added.
		/// </summary>
		public void ClearBatch()
		{
			loggedStatements.Clear();
			if (innerManager != null)
			{
				innerManager.ClearBatch();
			}
			if (batchEntries != null)
			{
				batchEntries.Clear();
			}
		}

		/// <summary>
		/// Autocommit is turned off only if the option asks for it and it is currently on; flag
		/// remembers that, so only then is the batch committed and autocommit restored.
		/// </summary>
		public int[] ExecuteBatch()
		{
			bool flag = false;
			try
			{
				if (disableAutoCommit && IsAutoCommitEnabled())
				{
					// SetAutoCommitMode always returns true, so flag is set exactly when the
					// switch succeeds; if it throws, the error is only logged and the batch runs
					// with autocommit unchanged.
					flag = SetAutoCommitMode(false);
				}
			}
			catch (Exception e)
			{
				string message = e.Message;
				connection.LogMessage(message, 2, "SQL ", "Bulk  ");
			}
			int[] result;
			try
			{
				result = new int[0];
				if (innerManager != null)
				{
					result = innerManager.ExecuteBatch();
					if (flag)
					{
						connection.CommitChanges();
					}
				}
				if (logger != null && logVerbosity >= 2)
				{
					LogBatchSummary();
				}

				return result;
			}
			catch (Exception e)
			{
				// Any failure, including one from the commit or from summary logging, rolls back
				// and is rethrown wrapped in a DataAccessException.
				connection.RollbackChanges();
				throw new DataAccessException("Batch", ErrorFormatter.GetMessage(e), e);
			}
			finally
			{
				// Runs on success and failure alike: recorded entries are dropped, the generation
				// advances and autocommit is turned back on if it was switched off.
				if (batchEntries != null)
				{
					batchEntries.Clear();
				}
				Generation++;
				if (flag)
				{
					SetAutoCommitMode(true);
				}
			}
		}

		/// <summary>
		/// Writes one log line per table within each statement type, with the operation count,
		/// total affected rows and the number of operations that reported an error.
		/// </summary>
		private void LogBatchSummary()
		{
			Enumerator2 keys = StringUtil.GetKeyEnumerator<StatementType, ItemList<BatchEntry>>(batchEntries);
			while (keys.MoveNext())
			{
				StatementType statementType = (StatementType)keys.GetCurrent();
				ItemList<BatchEntry> entries = batchEntries.Get(statementType);
				// Marks entries already counted, so each entry falls into exactly one table group;
				// for INSERT entries on tables T1, T2, T1, the pass at i=0 counts indices 0 and 2
				// and logs T1 with 2 operations, i=1 logs T2 with 1, and i=2 is skipped.
				bool[] array = new bool[entries.GetCount()];
				int operations = 0;
				int affectedRows = 0;
				int failures = 0;
				string statementName = statementType.ToString();
				for (int i = 0; i < entries.GetCount(); i++)
				{
					if (array[i])
					{
						continue;
					}
					operations = 0;
					affectedRows = 0;
					failures = 0;
					BatchEntry entry = entries.ItemAt(i);
					// Entries with no table are grouped together under the name UNKNOWN TABLE.
					string tableName = (entry.Table == null) ? "UNKNOWN TABLE" : entry.Table.GetFullName();
					for (int j = i; j < entries.GetCount(); j++)
					{
						if (array[j])
						{
							continue;
						}
						BatchEntry other = entries.ItemAt(j);
						string fullName = (other.Table == null) ? "UNKNOWN TABLE" : other.Table.GetFullName();
						if (!fullName.Equals(tableName))
						{
							continue;
						}
						array[j] = true;
						operations++;
						affectedRows += GetBatchAffectedRows(other.OperationIndex);
						if (GetBatchError(other.OperationIndex) != null)
						{
							failures++;
						}
					}
					string message = MessageFormatter2.Format("Executed batch {0} on [{1}]. Operations: {2}. Affected rows: {3}. Failures: {4}.", new object[] { statementName, tableName, operations, affectedRows, failures });
					connection.LogMessage(message, 2, "SQL ", "Bulk  ");
				}
			}
		}

		/// <summary>
		/// Returns 0 when there is no inner manager; GetBatchError and GetBatchCount likewise fall
		/// back to null and 0.
		/// </summary>
		public int GetBatchAffectedRows(int index)
		{
			if (innerManager != null)
			{
				return innerManager.GetBatchAffectedRows(index);
			}
			return 0;
		}

		public Exception GetBatchError(int index)
		{
			if (innerManager != null)
			{
				return innerManager.GetBatchError(index);
			}
			return null;
		}

		public int GetBatchCount()
		{
			if (innerManager != null)
			{
				return innerManager.GetBatchCount();
			}
			return 0;
		}

		/// <summary>
		/// Walks the GetNext chain from the connection's data access and returns the first link
		/// that implements IBatchOperationMgr, or null when the chain ends without one.
		/// </summary>
		private static IBatchOperationMgr FindBatchManager(DevOpsConnection devOpsConnection)
		{
			IDataAccess dataAccess = devOpsConnection.GetDataAccess();
			while (dataAccess != null)
			{
				if (dataAccess is IBatchOperationMgr)
				{
					return (IBatchOperationMgr)dataAccess;
				}
				dataAccess = dataAccess.GetNext();
			}
			return null;
		}

		private bool IsAutoCommitEnabled()
		{
			return connection.GetAutoCommit();
		}

		private bool SetAutoCommitMode(bool autoCommit)
		{
			connection.SetAutoCommit(autoCommit);
			return true;
		}

		/// <summary>
		/// Keyed by the original statement text, so a statement added many times is passed to
		/// LogConvertedStatement only once until ClearBatch.
		/// </summary>
		private void LogStatementOnce(SqlParser parser)
		{
			if (parser != null && parser.GetOriginal() != null && !loggedStatements.ContainsKey(parser.GetOriginal()))
			{
				BatchHelper.LogConvertedStatement(parser, connection);
				loggedStatements.Put(parser.GetOriginal(), "true");
			}
		}
	}
}
