/*
 * Copies rows from a result set into a cache table and keeps that table's schema in line with the
 * source columns. WriteRows prepares the target column list once per TableState, maps the incoming
 * metadata onto it, and then calls TransferRows, which picks a BulkLoaderBase by action code and
 * sends any duplicate rows the loader reports through a second loader. PrepareColumns decides
 * whether the table is reused, dropped, backed up, created or altered: it uses SyncSchema and the
 * DDL helpers, or, for action 4, only merges the column lists in memory through MergeColumns. A
 * TableState carries columns, the column mapping, the backup and the existence flags from call to
 * call, and WriteRows discards it unless KeepState is set. CompareColumns pairs source and cached
 * columns by alias and then by name, and BuildColumnMapping turns each pair into flag bits that
 * both schema paths read.
 */
using EvdeFen.Sql;
using System;

namespace DevOpsConnector
{
	/// <summary>
	/// Implements ITransferEngine. Only WriteRows does work; the two table hooks are left empty for
	/// subclasses to override.
	/// </summary>
	internal class CacheTableWriter : ITransferEngine
	{
		/// <summary>
		/// Supplies column metadata, runs each DDL statement, commits, and is handed to every
		/// loader that CreateLoader builds.
		/// </summary>
		protected internal RealDbDataAccess Provider;

		protected internal EvdeFen.Sql.ILogger Logger;

		/// <summary>
		/// Passed unchanged to every loader that CreateLoader builds.
		/// </summary>
		protected internal int BatchSize;

		/// <summary>
		/// Created on demand by WriteRows and set back to null at the end of each call unless
		/// opts.KeepState is set, so with KeepState the columns and backup carry over to the next
		/// call.
		/// </summary>
		protected internal CacheTableWriter.TableState State;

		/// <summary>
		/// Action code used whenever actionOverride is 0. The four-argument constructor sets it
		/// from writeMode, and the shorter constructor passes 1.
		/// </summary>
		private int defaultAction;

		/// <summary>
		/// Zero means no override. Any other value replaces defaultAction in GetAction.
		/// </summary>
		private int actionOverride;

		/// <summary>
		/// Forwarded to each loader, including the one that handles duplicate rows.
		/// </summary>
		private bool reuseStatements;

		/// <summary>
		/// Filled on the first GetTypeCompatibility call. A code's position ranks its width, so a
		/// later entry counts as wider.
		/// </summary>
		private ItemList<int> integerTypeOrder;

		private ItemList<int> floatTypeOrder;

		/// <summary>
		/// Same as the full constructor with writeMode 1.
		/// </summary>
		public CacheTableWriter(RealDbDataAccess provider, EvdeFen.Sql.ILogger logger, int batchSize) : this(provider, logger, batchSize, 1)
		{
		}

		public CacheTableWriter(RealDbDataAccess provider, EvdeFen.Sql.ILogger logger, int batchSize, int writeMode)
		{
			Provider = provider;
			Logger = logger;
			BatchSize = batchSize;
			defaultAction = writeMode;
			actionOverride = 0;
			State = null;
			reuseStatements = true;
		}

		public void SetReuseStatements(bool reuse)
		{
			reuseStatements = reuse;
		}

		/// <summary>
		/// With defaultAction 1 and actionOverride 4 this returns 4. After SetActionOverride(0) it
		/// returns 1 again.
		/// </summary>
		public int GetAction()
		{
			var result = ((actionOverride == 0) ? defaultAction : actionOverride);
			return result;
		}

		/// <summary>
		/// Passing 0 clears the override.
		/// </summary>
		public void SetActionOverride(int action)
		{
			actionOverride = action;
		}

		/// <summary>
		/// Empty virtual hook, like OnTableEnd, for subclasses that need per-table setup or
		/// teardown.
		/// </summary>
		public virtual void OnTableStart(EvdeFen.Sql.SqlTable sqlTable)
		{
		}

		public virtual void OnTableEnd(EvdeFen.Sql.SqlTable sqlTable)
		{
		}

		/// <summary>
		/// Returns an empty MergeResult when opts.Stage is 1 or less, so such a call only prepares
		/// the schema and mapping. Rows move only when Stage is above 1.
		/// </summary>
		public virtual MergeResult WriteRows(EvdeFen.Sql.IResultSet resultSet, EvdeFen.Sql.SqlTable sqlTable, MergeOptions opts)
		{
			if (State == null)
			{
				State = new CacheTableWriter.TableState();
			}

			var num = new MergeResult();

			// The column list is rebuilt when it is absent or transfer action 1 is set. Otherwise
			// a list kept from an earlier call with KeepState is reused.
			if (State.Columns == null || opts.HasTransferAction(1))
			{
				var columns = resultSet.GetMetadata();

				// The copy is one slot shorter than the metadata, so the code expects exactly one
				// column to match ExcludedColumnName, compared without regard to case.
				if (opts.UseMerge && opts.ExcludeColumn)
				{
					EvdeFen.Sql.ColumnInfo[] array = new EvdeFen.Sql.ColumnInfo[columns.Length - 1];
					var j = 0;
					var k = 0;

					while (j < columns.Length)
					{
						if (!StringUtil.EqualsIgnoreCase(columns[j].GetColumnName(), opts.ExcludedColumnName))
						{
							array[k++] = columns[j];
						}

						j++;
					}

					columns = array;
				}

				// PrepareColumns may create, drop, back up or alter the table as a side effect,
				// and it may set State.TableExists and State.TableCreated.
				State.Columns = PrepareColumns(State, sqlTable, columns, opts);
			}

			// Rebuilt on every call, and from the full metadata rather than the filtered array.
			// Each entry is an index into State.Columns, and -1 marks a source column with no
			// target, as TransferRows reads it.
			State.ColumnMap = Provider.BuildUpdateMapping(resultSet.GetMetadata(), State.Columns, opts);

			if (opts.Stage > 1)
			{
				num = TransferRows(resultSet, sqlTable, opts);
			}

			// Without KeepState any backup is dropped and the state is discarded, so the next
			// table starts with no columns, mapping or flags.
			if (!opts.KeepState)
			{
				if (State.Backup != null)
				{
					State.Backup.DropBackup(sqlTable);
					State.Backup = null;
				}

				State = null;
			}

			var that = num;
			return that;
		}

		protected internal virtual MergeResult TransferRows(EvdeFen.Sql.IResultSet resultSet, EvdeFen.Sql.SqlTable sqlTable, MergeOptions opts)
		{
			// The starting action comes from GetAction. For transfer action 2 with BulkWriteMode
			// 0, ResolveAction may replace it below.
			var bulkWriteMode = GetAction();

			// Truncation needs write flag 1 and a table that existed before this state. It is
			// skipped for action 4 and for a table that PrepareColumns just created. It runs
			// before the try, so a truncate failure propagates without the restore in the catch
			// below.
			if (4 != bulkWriteMode && opts.HasWriteFlag(1) && State.TableExists && !State.TableCreated)
			{
				TruncateTable(State, sqlTable, opts);
			}

			try
			{
				if (opts.HasTransferAction(2) && opts.BulkWriteMode == 0)
				{
					bulkWriteMode = this.ResolveAction(Logger, sqlTable, State, bulkWriteMode, opts);
				}

				// The result of this first loader is what the method returns. The duplicate-row
				// pass below only writes rows and its result is not kept.
				BulkLoaderBase sVar = CreateLoader(opts, bulkWriteMode);
				sVar.SetOwner(this);
				sVar.SetReuseStatements(reuseStatements);

				var su = sVar.ExecuteTransfer(resultSet, sqlTable, State.Columns, State.ColumnMap, opts);

				// The loader may report rows it could not write as new rows. The values are object
				// arrays that are replayed through a second loader.
				var dictionary = sVar.GetDuplicateRows();
				var instance = null as EvdeFen.Sql.ColumnInfo[];
				var instance2 = null as EmptyResultSet;
				var obj = null as object;
				var f = false;

				if (dictionary != null && dictionary.GetCount() > 0)
				{
					var num = Clock.CurrentMillis();
					f = false;

					var list = new ItemList<EvdeFen.Sql.ColumnInfo>();

					// Projects the target columns in source order, skipping unmapped entries. For
					// example, ColumnMap {2, -1, 0} gives [Columns[2], Columns[0]].
					for (int i = 0; i < State.ColumnMap.Length; i++)
					{
						int num2 = State.ColumnMap[i];

						if (num2 != -1)
						{
							list.Add(State.Columns[num2]);
						}
					}

					instance = new EvdeFen.Sql.ColumnInfo[list.GetCount()];
					for (int i = 0; i < list.GetCount(); i++)
					{
						instance[i] = list.ItemAt(i);
					}

					// EmptyResultSet serves as an in-memory result with those columns, which the
					// second loader reads like any other result set.
					instance2 = new EmptyResultSet(instance);
					System.Collections.IEnumerator enumerator = dictionary.Values.GetEnumerator();

					try
					{
						while (enumerator.MoveNext())
						{
							obj = enumerator.Current;

							// Values that are not object arrays are ignored. If none qualify, f
							// stays false and the second pass is skipped, though the elapsed time
							// is still logged.
							if (obj != null && obj is object[])
							{
								instance2.AddRow((object[])obj);
								f = true;
							}
						}
					}
					finally
					{
						// The non-generic enumerator is disposed only if it implements
						// IDisposable, which mirrors what foreach does.
						var disposable = enumerator as IDisposable;

						if (disposable != null)
						{
							disposable.Dispose();
						}
					}

					if (f)
					{
						if (Logger != null)
						{
							Logger.Log(RealDbDataAccess.WarningLogLevel, "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[SQL |Bulk  ] ", "Begin updating duplicate rows.", "SQL ", "Bulk  ");
						}

						var dialect = Provider.GetTableOptions();

						// Mode 3 (InsertBulkLoader) is used when BulkWriteMode is 3 or the
						// dialect's update statement text has no "UPDATE". Otherwise mode 5
						// (DuplicateUpdater) is used. Both modes exist only under transfer action
						// 2 in CreateLoader.
						if (opts.BulkWriteMode == 3 || !StringUtil.ContainsIgnoreCase(dialect.UpdateStatement, "UPDATE"))
						{
							sVar = CreateLoader(opts, 3);
						}
						else
						{
							sVar = CreateLoader(opts, 5);
						}

						sVar.SetOwner(this);
						sVar.SetReuseStatements(reuseStatements);
						sVar.ExecuteTransfer(instance2, sqlTable, State.Columns, State.ColumnMap, opts);
					}

					var num3 = Clock.CurrentMillis();

					if (Logger != null)
					{
						Logger.Log(RealDbDataAccess.WarningLogLevel, "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[SQL |Bulk  ] ", "Completed updating Duplicate Rows. Elapsed time: " + (num3 - num) + "ms", "SQL ", "Bulk  ");
					}
				}

				// A failed commit is logged and swallowed, so the rows already written are still
				// reported as the result.
				if (opts.CommitCleanup)
				{
					try
					{
						Provider.CommitTransaction();
					}
					catch (Exception exception)
					{
						if (Logger != null)
						{
							Logger.Log(RealDbDataAccess.WarningLogLevel, "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[SQL |Bulk  ] ", "Commit the cleanup actions is failed. Error:" + StringUtil.GetMessage(exception), "SQL ", "Bulk  ");
						}
					}
				}

				var that = su;
				return that;
			}
			catch (Exception)
			{
				// On any failure in the transfer, the table is restored from a backup when
				// PrepareColumns or TruncateTable made one, and the exception is rethrown. The
				// backup stays in State for WriteRows to drop later.
				if (State.Backup != null)
				{
					State.Backup.RestoreFromBackup(sqlTable);
				}

				throw;
			}
		}

		/// <summary>
		/// Returns the column list that becomes State.Columns. Depending on mode it may return the
		/// cached table's columns, the source columns, or normalized source columns, and it records
		/// in state whether the table exists or was created.
		/// </summary>
		protected internal virtual EvdeFen.Sql.ColumnInfo[] PrepareColumns(CacheTableWriter.TableState state, EvdeFen.Sql.SqlTable sqlTable, EvdeFen.Sql.ColumnInfo[] columns, MergeOptions opts)
		{
			EvdeFen.Sql.ColumnInfo[] cInfo;
			System.Exception exception;

			// A failed lookup is treated like a missing table: cInfo becomes null and the later
			// branches create the table or fall back.
			try
			{
				cInfo = Provider.GetColumns(sqlTable.GetCatalog(), sqlTable.GetSchema(), sqlTable.GetName());
			}
			catch (System.Exception exception1)
			{
				exception = exception1;
				cInfo = null;
			}

			// True for a history-mode full run, meaning not incremental and without write flag 1.
			// In that case an existing table is dropped and recreated from the source columns.
			var flag2 = opts.HistoryMode && !opts.IsIncremental && !opts.HasWriteFlag(1);
			var flag3 = false;
			try
			{
				if (opts.HistoryMode)
				{
					if (opts.HasTransferAction(4))
					{
						// This writes into opts, so for transfer action 4 the first source column
						// becomes the key column for the rest of the run.
						opts.KeyColumnName = columns[0].GetColumnName();
					}

					if (cInfo != null && cInfo.Length > 0)
					{
						for (int i = 0; i < cInfo.Length; i++)
						{
							var columnName = cInfo[i].GetColumnName();

							// Any one of these three columns marks the existing table as a history
							// table.
							if (StringUtil.EqualsIgnoreCase(columnName, "_cdatasync_start") || StringUtil.EqualsIgnoreCase(columnName, "_cdatasync_end") || StringUtil.EqualsIgnoreCase(columnName, "_cdatasync_active"))
							{
								flag3 = true;
								break;
							}
						}

						// There are three outcomes. A history table outside a full run is reused
						// as is. A non-history table outside a full run throws. A full run drops
						// and recreates the table from the source columns.
						if (flag3 && !flag2)
						{
							return cInfo;
						}

						if (!flag3 && !flag2)
						{
							throw new System.Exception("This table has been previously replicated with History Mode off. Set DropExisting to true to start using history mode.");
						}

						this.DropTable(sqlTable);
						this.CreateTable(sqlTable, columns, opts);
						return columns;
					}

					// No existing columns in history mode means the table is created from the
					// source columns.
					this.CreateTable(sqlTable, columns, opts);
					return columns;
				}
			}
			catch (System.Exception exception2)
			{
				exception = exception2;
				throw;
			}

			// True only when the existing table reported at least one column.
			var flag4 = cInfo != null && cInfo.Length > 0;
			var flag5 = !opts.HistoryMode && !opts.IsIncremental && !opts.HasWriteFlag(1);

			if (flag4)
			{
				// A table with exactly three more columns than the source is taken to be a history
				// table. For example, 5 source columns against 8 cached columns throws when this
				// is a non-history full run.
				if (cInfo.Length == columns.Length + 3 && flag5)
				{
					throw new System.Exception("This table has been previously replicated with History Mode on. Set DropExisting to true to use Incremental Replication.");
				}
			}

			// Action 4 issues no DDL. It records whether the table exists and returns a list
			// merged in memory.
			if (4 == GetAction())
			{
				state.TableExists = flag4;
				return this.MergeColumns(columns, cInfo, opts);
			}

			// With schema option 1 an existing table is either dropped (BackupMode 0, and only if
			// operation 4 is allowed) or backed up. Either way flag4 becomes false so the table is
			// created below. If dropping is not allowed, the table is kept and synced instead.
			if (flag4 && opts.HasSchemaOption(1))
			{
				if (opts.BackupMode == 0)
				{
					if (this.Provider.IsOperationAllowed(4))
					{
						this.DropTable(sqlTable);
						flag4 = false;
					}
					else
					{
						this.LogMessage(RealDbDataAccess.WarningLogLevel, "[" + this.Provider.GetUserConnectionId() + "|Q-Id]\t[Bulk  |Cache ] ", "Skipped table dropping operation.", null);
					}
				}
				else
				{
					if (state.Backup == null)
					{
						state.Backup = new TableBackupStrategy(this.Provider, Logger);
					}

					this.LogMessage(4, "[" + this.Provider.GetUserConnectionId() + "|Q-Id]\t[Bulk  |Cache ] ", "Backup the table '{0}'", new[] { sqlTable.GetFullName() });
					state.Backup.CreateBackup(sqlTable);
					flag4 = false;
				}
			}

			var flag6 = false;

			// An existing table is altered only when operation 2 is allowed. flag6 records whether
			// SyncSchema changed anything, so the columns are read again.
			if (flag4)
			{
				if (this.Provider.IsOperationAllowed(2))
				{
					if (this.SyncSchema(sqlTable, columns, cInfo, opts))
					{
						flag6 = true;
					}
				}
				else
				{
					this.LogMessage(RealDbDataAccess.WarningLogLevel, "[" + this.Provider.GetUserConnectionId() + "|Q-Id]\t[Bulk  |Cache ] ", "Skipped table schema alteration operation.", null);
				}
			}
			else if (this.Provider.IsOperationAllowed(1))
			{
				// Creation needs operation 1. Setting TableCreated later stops TransferRows from
				// truncating this table and lets ResolveAction pick insert-only.
				sqlTable = this.CreateTable(sqlTable, columns, opts);
				flag6 = true;
				flag4 = true;
				state.TableCreated = true;
			}
			else
			{
				this.LogMessage(RealDbDataAccess.WarningLogLevel, "[" + this.Provider.GetUserConnectionId() + "|Q-Id]\t[Bulk  |Cache ] ", "Skipped table creation operation.", null);
			}

			state.TableExists = flag4;

			if (flag6)
			{
				// Reads the columns again after DDL so the returned list matches the table as it
				// now is.
				cInfo = this.Provider.GetColumns(sqlTable.GetCatalog(), sqlTable.GetSchema(), sqlTable.GetName());
			}

			if (cInfo == null || cInfo.Length == 0)
			{
				// When creation is not allowed and source columns exist, the normalized source
				// columns are used instead of failing. In every other case, an empty or unreadable
				// table throws.
				var flag7 = this.Provider.IsOperationAllowed(1) || columns == null || columns.Length == 0;

				if (!flag7)
				{
					return this.NormalizeColumns(columns);
				}

				var text = "Unable to retrieve the column information of '{0}' table from '{1}' cache provider.";
				var array = new string[2];

				array[0] = sqlTable.GetName();
				array[1] = this.Provider.GetProviderName();

				throw new System.Exception(StringUtil.Format(text, array));
			}

			return cInfo;
		}

		/// <summary>
		/// With a nonzero BackupMode the table is backed up before its rows are deleted. Truncated
		/// is set only after the delete succeeds, and ResolveAction reads it.
		/// </summary>
		protected internal void TruncateTable(CacheTableWriter.TableState state, EvdeFen.Sql.SqlTable sqlTable, MergeOptions opts)
		{
			if (opts.BackupMode != 0)
			{
				if (state.Backup == null)
				{
					state.Backup = new TableBackupOperation(Provider, Logger);
				}

				this.LogMessage(4, "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[Bulk  |Cache ] ", "Backup the table '{0}'", new[] { sqlTable.GetFullName() });
				state.Backup.CreateBackup(sqlTable);
				this.LogMessage(4, "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[Bulk  |Cache ] ", "Truncate the table '{0}'.", new[] { sqlTable.GetFullName() });
			}

			try
			{
				SqlTableOperations.DeleteAllRows(Provider, sqlTable);
				state.Truncated = true;
			}
			catch (System.Exception)
			{
				this.LogMessage(4, "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[Bulk  |Cache ] ", "Unable to truncate the table '{0}'.", new[] { sqlTable.GetFullName() });
				throw;
			}
		}

		/// <summary>
		/// Builds one nullable definition per source column and runs the create statement. The same
		/// sqlTable is returned. At least one column is required.
		/// </summary>
		protected internal virtual EvdeFen.Sql.SqlTable CreateTable(EvdeFen.Sql.SqlTable sqlTable, EvdeFen.Sql.ColumnInfo[] columns, MergeOptions opts)
		{
			if (sqlTable == null || columns == null || columns.Length < 1)
			{
				throw new System.Exception("Lack of table name or the column information for creating table.");
			}

			var sqlCollection = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumnDefinition>();

			for (int i = 0; i < columns.Length; i++)
			{
				var columnInfo = columns[i];
				var sqlColumnDefinition = ColumnDefinitionFactory.Create(columnInfo);
				sqlColumnDefinition.IsNullable = true;

				// For data type code 16, -1 becomes the int maximum. Any other size is multiplied,
				// for example 100 × SizeMultiplier 4 gives "400".
				if (columns[i].GetDataType() == 16)
				{
					if (columns[i].GetColumnSize() == -1)
					{
						sqlColumnDefinition.ColumnSize = string.Concat(2147483647);
					}
					else
					{
						sqlColumnDefinition.ColumnSize = string.Concat(columns[i].GetColumnSize() * opts.SizeMultiplier);
					}
				}

				// The unsigned rename is applied first, so an explicit "RealDbDataSourceDataType"
				// extra info overrides it.
				if (this.Provider.GetTableOptions().SupportsUnsigned && StringUtil.ToBoolean(columnInfo.GetExtraInfo("isUnsigned"), false))
				{
					sqlColumnDefinition.DataType = SqlTableOperations.ToUnsignedTypeName(sqlColumnDefinition.DataType);
				}

				if (columnInfo.GetExtraInfo("RealDbDataSourceDataType") != null)
				{
					sqlColumnDefinition.DataType = columnInfo.GetExtraInfo("RealDbDataSourceDataType");
				}

				// KeyMode 1 creates the table with no key columns.
				if (opts.KeyMode == 1)
				{
					sqlColumnDefinition.IsKey = false;
				}

				sqlCollection.Add(sqlColumnDefinition);
			}

			var sqlCreateTableStatement = new EvdeFen.Sql.SqlCreateTableStatement(null);
			sqlCreateTableStatement.SetTable(sqlTable);
			sqlCreateTableStatement.SetColumnDefinition(sqlCollection);
			// The create statement is built with the builder requested as "Sqlite" and then parsed
			// into a query. DropTable, ModifyColumnType and RenameColumn use the default builder
			// instead.
			var sqlBuilder = EvdeFen.Sql.SqlBuilder.CreateBuilder("Sqlite");
			var sqlQuery = new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(sqlBuilder.Build(sqlCreateTableStatement)), 1);
			LogQuery(Logger, 4, sqlQuery.GetQuery(), null);
			var instance = null as EvdeFen.Sql.IDataStatement;
			var instance2 = null as EvdeFen.Sql.IResultSet;

			// Both the result and the statement are closed in finally, and errors from closing are
			// swallowed so that an execution exception is the one that propagates.
			try
			{
				instance = this.Provider.CreateStatement(sqlQuery);
				instance2 = this.Provider.ExecuteQuery(instance, new EvdeFen.Sql.QueryParameterCollection(), 0);
			}
			finally
			{
				if (instance2 != null)
				{
					try
					{
						instance2.Close();
					}
					catch (System.Exception)
					{
					}
				}

				if (instance != null)
				{
					try
					{
						instance.Close();
					}
					catch (System.Exception)
					{
					}
				}
			}

			return sqlTable;
		}

		/// <summary>
		/// Builds and runs a drop statement for the table through the default builder and logs the
		/// query. The cleanup pattern is the same as in CreateTable.
		/// </summary>
		protected internal virtual void DropTable(EvdeFen.Sql.SqlTable sqlTable)
		{
			var sqlDropStatement = new EvdeFen.Sql.SqlDropStatement(null);
			sqlDropStatement.SetTable(sqlTable);
			var sqlBuilder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
			sqlBuilder.SetStatement(sqlDropStatement);
			var sqlQuery = new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(sqlBuilder.Build()), 1);
			LogQuery(Logger, 4, sqlQuery.GetQuery(), null);
			var instance = null as EvdeFen.Sql.IDataStatement;
			var instance2 = null as EvdeFen.Sql.IResultSet;
			
			try
			{
				instance = this.Provider.CreateStatement(sqlQuery);
				instance2 = this.Provider.ExecuteQuery(instance, new EvdeFen.Sql.QueryParameterCollection(), 0);
			}
			finally
			{
				if (instance2 != null)
				{
					try
					{
						instance2.Close();
					}
					catch (System.Exception)
					{
					}
				}

				if (instance != null)
				{
					try
					{
						instance.Close();
					}
					catch (System.Exception)
					{
					}
				}
			}
		}

		/// <summary>
		/// Applies the differences found by CompareColumns as DDL and returns true when any column
		/// was added, renamed, retyped or resized. A dropped column does not set the result. Any
		/// DDL failure is logged and rethrown, and changes already made stay in place.
		/// </summary>
		protected internal virtual bool SyncSchema(EvdeFen.Sql.SqlTable table, EvdeFen.Sql.ColumnInfo[] sourceColumns, EvdeFen.Sql.ColumnInfo[] cachedColumns, MergeOptions opts)
		{
			var instance = null as System.Exception;

			if (sourceColumns == null || cachedColumns == null)
			{
				return false;
			}

			var diff = this.CompareColumns(sourceColumns, cachedColumns, opts);
			var flag = false;

			var array = diff.AddedColumns;

			for (int i = 0; i < array.Length; i++)
			{
				var columnInfo = array[i];

				if (Logger != null)
				{
					Logger.Log(RealDbDataAccess.InfoLogLevel, "", "[" + Provider.GetUserConnectionId() + "|Q-Id]\t{1}|{2}] Column [{0}] can't be found in the cache.", new[] { columnInfo.GetColumnAlias(), "META", "Cache " }, "META", "Cache ");
				}

				// A new source column is allowed only under schema option 2. Otherwise the whole
				// sync throws before any column is added.
				if (!opts.HasSchemaOption(2))
				{
					throw MessageFormatter.CreateException("", "Unable to cache data. The table schema has been modified.");
				}

				try
				{
					this.AddColumn(table, columnInfo, opts.SizeMultiplier);

					if (Logger != null)
					{
						Logger.Log(RealDbDataAccess.InfoLogLevel, "", "[" + Provider.GetUserConnectionId() + "|Q-Id]\t{1}|{2}] The column [{0}] has been added to the schema.", new[]
						{
							columnInfo.GetColumnAlias(),
							"META",
							"Schema"
						}, "META", "Schema");
					}

					flag = true;
				}
				catch (System.Exception exception)
				{
					instance = exception;
					
					if (Logger != null)
					{
						Logger.Log(RealDbDataAccess.ErrorLogLevel, "", "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] Unable to add the column [{0}] to the schema. {1}", new[]
						{
							columnInfo.GetColumnAlias(),
							StringUtil.GetMessage(exception),
							"META",
							"Schema"
						}, "META", "Schema");
					}

					throw;
				}
			}

			var array2 = diff.ChangedColumns;

			for (int i = 0; i < array2.Length; i++)
			{
				var change = array2[i];

				// Flag 4 means the alias differs from the cached name while the plain name
				// matches. The rename needs schema option 8 and is skipped with a warning
				// otherwise.
				if (change.HasFlag(4))
				{
					if (Logger != null)
					{
						Logger.Log(RealDbDataAccess.InfoLogLevel, "", "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] Column name [{0}] does not match the name [{1}] found in the cache.", new[]
						{
							change.Source.GetColumnAlias(),
							change.Cached.GetColumnName(),
							"META",
							"Cache "
						}, "META", "Cache ");
					}

					if (!opts.HasSchemaOption(8))
					{
						if (Logger != null)
						{
							Logger.Log(RealDbDataAccess.WarningLogLevel, "", "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] Skip the rename operation for column [{0}].", new[]
							{
								change.Cached.GetColumnName(),
								"META",
								"Schema"
							}, "META", "Schema");
						}

					}
					else
					{
						try
						{
							this.RenameColumn(table, change.Cached, change.Source);

							if (Logger != null)
							{
								Logger.Log(RealDbDataAccess.InfoLogLevel, "", "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] The column [{0}] has been modify from the schema.", new[]
								{
									change.Source.GetColumnAlias(),
									"META",
									"Schema"
								}, "META", "Schema");
							}

							flag = true;
						}
						catch (System.Exception exception2)
						{
							instance = exception2;
							
							if (Logger != null)
							{
								Logger.Log(RealDbDataAccess.ErrorLogLevel, "", "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] Unable to modify the column [{0}] from the schema. {1}", new[]
								{
									change.Source.GetColumnAlias(),
									StringUtil.GetMessage(exception2),
									"META",
									"Schema"
								}, "META", "Schema");
							}

							throw;
						}
					}
				}

				// A type change takes precedence over a size change: a pair flagged with both gets
				// a single ModifyColumnType call from this branch, which also applies the source
				// size.
				if (change.HasFlag(2))
				{
					if (Logger != null)
					{
						Logger.Log(RealDbDataAccess.InfoLogLevel, "", "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] Column [{0}] data type ({1}) mismatches to the data type found in the cache ({2}).", new[]
						{
							change.Source.GetColumnAlias(),
							string.Concat(change.Source.GetDataType()),
							string.Concat(change.Cached.GetDataType()),
							"META",
							"Cache "
						}, "META", "Cache ");
					}

					if (!opts.HasSchemaOption(32))
					{
						if (Logger != null)
						{
							Logger.Log(RealDbDataAccess.WarningLogLevel, "", "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] Skip the data type alteration for column [{0}].", new[]
							{
								change.Cached.GetColumnName(),
								"META",
								"Schema"
							}, "META", "Schema");
						}
					}
					else
					{
						try
						{
							this.ModifyColumnType(table, change.Cached, change.Source, opts.SizeMultiplier);

							if (Logger != null)
							{
								Logger.Log(RealDbDataAccess.InfoLogLevel, "", "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] The column [{0}] data type has been modified from the schema.", new[]
								{
									change.Source.GetColumnAlias(),
									"META",
									"Schema"
								}, "META", "Schema");
							}

							flag = true;
						}
						catch (System.Exception exception4)
						{
							instance = exception4;
							
							if (Logger != null)
							{
								Logger.Log(RealDbDataAccess.ErrorLogLevel, "", "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] Unable to modify the column [{0}] data type from the schema. {1}", new[]
								{
									change.Source.GetColumnAlias(),
									StringUtil.GetMessage(exception4),
									"META",
									"Schema"
								}, "META", "Schema");
							}

							throw;
						}
					}
				}
				else if (change.HasFlag(1))
				{
					if (Logger != null)
					{
						Logger.Log(RealDbDataAccess.WarningLogLevel, "", "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[{3}|{4}] Column [{0}] size ({1}) mismatches the column size found in the cache ({2}).", new[]
						{
							change.Source.GetColumnAlias(),
							string.Concat(change.Source.GetColumnSize()),
							string.Concat(change.Cached.GetColumnSize()),
							"META",
							"Cache "
						}, "META", "Cache ");
					}

					// A size change needs schema option 16. Without it the column keeps its cached
					// size.
					if (!opts.HasSchemaOption(16))
					{
						if (Logger != null)
						{
							Logger.Log(RealDbDataAccess.WarningLogLevel, "", "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] Skip the column size alteration for column [{0}].", new[]
							{
								change.Cached.GetColumnName(),
								"META",
								"Schema"
							}, "META", "Schema");
						}
					}
					else
					{
						try
						{
							this.ModifyColumnType(table, change.Cached, change.Source, opts.SizeMultiplier);

							if (Logger != null)
							{
								Logger.Log(RealDbDataAccess.InfoLogLevel, "", "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] The column [{0}] size has been modify from the schema.", new[]
								{
									change.Source.GetColumnAlias(),
									"META",
									"Schema"
								}, "META", "Schema");
							}

							flag = true;
						}
						catch (System.Exception exception3)
						{
							instance = exception3;
							
							if (Logger != null)
							{
								Logger.Log(RealDbDataAccess.ErrorLogLevel, "", "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] Unable to modify the column [{0}] size from the schema. {1}", new[]
								{
									change.Source.GetColumnAlias(),
									StringUtil.GetMessage(exception3),
									"META",
									"Schema"
								}, "META", "Schema");
							}

							throw;
						}
					}
				}
			}

			var array3 = diff.RemovedColumns;

			for (int i = 0; i < array3.Length; i++)
			{
				var columnInfo = array3[i];

				if (Logger != null)
				{
					Logger.Log(RealDbDataAccess.InfoLogLevel, "", "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] Column [{0}] in the cache can't be found from the schema.", new[]
					{
						columnInfo.GetColumnName(),
						"META",
						"Schema"
					}, "META", "Schema");
				}

				// Columns that exist only in the cache are dropped only under schema option 4.
				// Otherwise they remain and are only logged.
				if (!opts.HasSchemaOption(4))
				{
					if (Logger != null)
					{
						Logger.Log(RealDbDataAccess.WarningLogLevel, "", "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] Skip the drop column operation for column [{0}].", new[]
						{
							columnInfo.GetColumnName(),
							"META",
							"Schema"
						}, "META", "Schema");
					}
				}
				else
				{
					try
					{
						this.DropColumn(table, columnInfo);

						if (Logger != null)
						{
							Logger.Log(RealDbDataAccess.InfoLogLevel, "", "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] The column [{0}] has been drop from the schema.", new[]
							{
								columnInfo.GetColumnAlias(),
								"META",
								"Schema"
							}, "META", "Schema");
						}
					}
					catch (System.Exception exception5)
					{
						instance = exception5;
						
						if (Logger != null)
						{
							Logger.Log(RealDbDataAccess.ErrorLogLevel, "", "[" + Provider.GetUserConnectionId() + "|Q-Id]\t[{2}|{3}] Unable to drop the column [{0}] from the schema. {1}", new[]
							{
								columnInfo.GetColumnAlias(),
								StringUtil.GetMessage(exception5),
								"META",
								"Schema"
							}, "META", "Schema");
						}

						throw;
					}
				}
			}

			return flag;
		}

		/// <summary>
		/// The last parameter is the size multiplier. The column is added as nullable and sized by
		/// the same code-16 rule as CreateTable.
		/// </summary>
		protected internal virtual void AddColumn(EvdeFen.Sql.SqlTable sqlTable, EvdeFen.Sql.ColumnInfo columnInfo, int opts)
		{
			if (sqlTable == null || columnInfo == null)
			{
				throw new System.Exception("Lack of table name or the column information for adding column.");
			}

			var sqlCollection = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumnDefinition>();
			var sqlColumnDefinition = ColumnDefinitionFactory.Create(columnInfo);
			sqlColumnDefinition.IsNullable = true;

			if (columnInfo.GetDataType() == 16)
			{
				if (columnInfo.GetColumnSize() == -1)
				{
					sqlColumnDefinition.ColumnSize = string.Concat(2147483647);
				}
				else
				{
					sqlColumnDefinition.ColumnSize = string.Concat(columnInfo.GetColumnSize() * opts);
				}
			}

			sqlCollection.Add(sqlColumnDefinition);
			var addColumnAction = new EvdeFen.Sql.AddColumnAction(sqlCollection, false, false);
			var sqlAlterTableStatement = new EvdeFen.Sql.SqlAlterTableStatement(false, addColumnAction);
			sqlAlterTableStatement.SetTable(sqlTable);
			var sqlBuilder = EvdeFen.Sql.SqlBuilder.CreateBuilder("Sqlite");
			var sqlQuery = new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(sqlBuilder.Build(sqlAlterTableStatement)), 1);
			LogQuery(Logger, 4, sqlQuery.GetQuery(), null);
			var instance = null as EvdeFen.Sql.IDataStatement;
			var instance2 = null as EvdeFen.Sql.IResultSet;
			
			try
			{
				instance = this.Provider.CreateStatement(sqlQuery);
				instance2 = this.Provider.ExecuteQuery(instance, new EvdeFen.Sql.QueryParameterCollection(), 0);
			}
			finally
			{
				if (instance2 != null)
				{
					try
					{
						instance2.Close();
					}
					catch (System.Exception)
					{
					}
				}

				if (instance != null)
				{
					try
					{
						instance.Close();
					}
					catch (System.Exception)
					{
					}
				}
			}
		}

		/// <summary>
		/// Alters the cached column, keeping its old name, to the source definition. For code 16
		/// the size is scaled by the multiplier. For code 7, precision and scale never shrink: old
		/// precision 10 and new 8 keep "10".
		/// </summary>
		protected internal virtual void ModifyColumnType(EvdeFen.Sql.SqlTable sqlTable, EvdeFen.Sql.ColumnInfo oldColumnInfo, EvdeFen.Sql.ColumnInfo columnInfo, int opts)
		{
			if (sqlTable == null || oldColumnInfo == null || columnInfo == null)
			{
				throw new System.Exception("Lack of the table name or the column information for changing column data type or column size or scale.");
			}

			var sqlCollection = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumnDefinition>();
			var sqlColumnDefinition = ColumnDefinitionFactory.Create(columnInfo);
			sqlColumnDefinition.ColumnName = oldColumnInfo.GetColumnName();

			if (columnInfo.GetDataType() == 16)
			{
				if (columnInfo.GetColumnSize() == -1)
				{
					sqlColumnDefinition.ColumnSize = string.Concat((object)2147483647);
				}
				else
				{
					sqlColumnDefinition.ColumnSize = string.Concat((object)(columnInfo.GetColumnSize() * opts));
				}
			}
			else if (columnInfo.GetDataType() == 7)
			{
				if (oldColumnInfo.GetPrecision() > columnInfo.GetPrecision())
				{
					sqlColumnDefinition.ColumnSize = string.Concat((object)oldColumnInfo.GetPrecision());
				}

				if (oldColumnInfo.GetScale() > columnInfo.GetScale())
				{
					sqlColumnDefinition.Scale = string.Concat((object)oldColumnInfo.GetScale());
				}
			}

			sqlCollection.Add(sqlColumnDefinition);
			var sqlDataSetter = new EvdeFen.Sql.AlterColumnAction(sqlCollection);
			var sqlAlterTableStatement = new EvdeFen.Sql.SqlAlterTableStatement(null);
			sqlAlterTableStatement.SetTable(sqlTable);
			sqlAlterTableStatement.SetAlterTableAction(sqlDataSetter);
			var sqlBuilder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
			sqlBuilder.SetStatement(sqlAlterTableStatement);
			var sqlQuery = new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(sqlBuilder.Build()), 1);
			LogQuery(Logger, 4, sqlQuery.GetQuery(), null);
			var instance = null as EvdeFen.Sql.IDataStatement;
			var instance2 = null as EvdeFen.Sql.IResultSet;
			
			try
			{
				instance = this.Provider.CreateStatement(sqlQuery);
				instance2 = this.Provider.ExecuteQuery(instance, new EvdeFen.Sql.QueryParameterCollection(), 0);
			}
			finally
			{
				if (instance2 != null)
				{
					try
					{
						instance2.Close();
					}
					catch (System.Exception)
					{
					}
				}

				if (instance != null)
				{
					try
					{
						instance.Close();
					}
					catch (System.Exception)
					{
					}
				}
			}
		}

		/// <summary>
		/// Renames the cached column name to the source alias. Unlike the other DDL helpers, this
		/// one does not log the query.
		/// </summary>
		protected internal virtual void RenameColumn(EvdeFen.Sql.SqlTable sqlTable, EvdeFen.Sql.ColumnInfo oldColumnInfo, EvdeFen.Sql.ColumnInfo columnInfo)
		{
			if (sqlTable == null || oldColumnInfo == null || columnInfo == null)
			{
				throw new System.Exception("Lack of the table name or the column information for changing column name.");
			}

			var sqlColumn = new EvdeFen.Sql.SqlGeneralColumn(oldColumnInfo.GetColumnName());
			var sqlColumn2 = new EvdeFen.Sql.SqlGeneralColumn(columnInfo.GetColumnAlias());
			var reNameColumnAction = new EvdeFen.Sql.ReNameColumnAction(sqlColumn, sqlColumn2);
			var sqlAlterTableStatement = new EvdeFen.Sql.SqlAlterTableStatement(null);
			sqlAlterTableStatement.SetTable(sqlTable);
			sqlAlterTableStatement.SetAlterTableAction(reNameColumnAction);
			var sqlBuilder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
			sqlBuilder.SetStatement(sqlAlterTableStatement);
			var sqlQuery = new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(sqlBuilder.Build()), 1);
			var instance = null as EvdeFen.Sql.IDataStatement;
			var instance2 = null as EvdeFen.Sql.IResultSet;
			
			try
			{
				instance = this.Provider.CreateStatement(sqlQuery);
				instance2 = this.Provider.ExecuteQuery(instance, new EvdeFen.Sql.QueryParameterCollection(), 0);
			}
			finally
			{
				if (instance2 != null)
				{
					try
					{
						instance2.Close();
					}
					catch (System.Exception)
					{
					}
				}

				if (instance != null)
				{
					try
					{
						instance.Close();
					}
					catch (System.Exception)
					{
					}
				}
			}
		}

		/// <summary>
		/// Only the column name is set on the definition. The table and a non-empty name are
		/// required.
		/// </summary>
		protected internal virtual void DropColumn(EvdeFen.Sql.SqlTable sqlTable, EvdeFen.Sql.ColumnInfo columnInfo)
		{
			var columnName = columnInfo.GetColumnName();

			if (sqlTable == null || StringUtil.IsNullOrEmpty(columnName))
			{
				throw new System.Exception("Lack of the table name or the column name for dropping column.");
			}

			var sqlColumnDefinition = new EvdeFen.Sql.SqlColumnDefinition();
			var sqlCollection = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumnDefinition>();
			sqlCollection.Add(sqlColumnDefinition);
			sqlColumnDefinition.ColumnName = columnName;
			var dropColumnAction = new EvdeFen.Sql.DropColumnAction(sqlCollection, false);
			var sqlAlterTableStatement = new EvdeFen.Sql.SqlAlterTableStatement(false, dropColumnAction);
			sqlAlterTableStatement.SetTable(sqlTable);
			var sqlBuilder = EvdeFen.Sql.SqlBuilder.CreateBuilder("Sqlite");
			var sqlQuery = new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(sqlBuilder.Build(sqlAlterTableStatement)), 1);
			LogQuery(Logger, 4, sqlQuery.GetQuery(), null);
			var instance = null as EvdeFen.Sql.IDataStatement;
			var instance2 = null as EvdeFen.Sql.IResultSet;
			
			try
			{
				instance = this.Provider.CreateStatement(sqlQuery);
				instance2 = this.Provider.ExecuteQuery(instance, new EvdeFen.Sql.QueryParameterCollection(), 0);
			}
			finally
			{
				if (instance2 != null)
				{
					try
					{
						instance2.Close();
					}
					catch (System.Exception)
					{
					}
				}

				if (instance != null)
				{
					try
					{
						instance.Close();
					}
					catch (System.Exception)
					{
					}
				}
			}
		}

		/// <summary>
		/// Returns 2 when both codes belong to the same ordered family and the source type ranks
		/// later, that is wider, than the cached one. For example, source 11 against cached 2 gives
		/// index 2 &gt; 0, so 2. The reverse, or types from different families, gives 0.
		/// </summary>
		protected internal virtual int GetTypeCompatibility(EvdeFen.Sql.ColumnInfo columnInfo, EvdeFen.Sql.ColumnInfo columnInfo2)
		{
			var dataType = columnInfo.GetDataType();
			var dataType2 = columnInfo2.GetDataType();

			if (this.integerTypeOrder == null)
			{
				this.integerTypeOrder = new ItemList<int>();
				this.integerTypeOrder.Add(2);
				this.integerTypeOrder.Add(10);
				this.integerTypeOrder.Add(11);
				this.integerTypeOrder.Add(12);
			}

			if (floatTypeOrder == null)
			{
				floatTypeOrder = new ItemList<int>();
				floatTypeOrder.Add(15);
				floatTypeOrder.Add(8);
			}

			if (dataType != dataType2)
			{
				if (this.integerTypeOrder.Contains(dataType) && this.integerTypeOrder.Contains(dataType2))
				{
					if (IsWiderType(dataType, dataType2, this.integerTypeOrder))
					{
						return 2;
					}
				}
				else if (floatTypeOrder.Contains(dataType) && floatTypeOrder.Contains(dataType2) && IsWiderType(dataType, dataType2, floatTypeOrder))
				{
					return 2;
				}
			}

			return 0;
		}

		/// <summary>
		/// Returns 1 when the source needs more room than the cached column gives, and only for
		/// equal type codes. For code 16 the cached size is divided by scale, which must not be
		/// zero: source 300 against cached 1200 with scale 4 gives 300 &gt; 300, false, so 0. A
		/// source size of -1 conflicts unless the cached size divided by scale reaches 1073741823.
		/// </summary>
		protected internal virtual int GetPrecisionConflict(EvdeFen.Sql.ColumnInfo columnInfo, EvdeFen.Sql.ColumnInfo columnInfo2, int scale)
		{
			var dataType = columnInfo.GetDataType();
			var dataType2 = columnInfo2.GetDataType();

			if (dataType == dataType2)
			{
				switch (dataType)
				{
				case 16:
					if (columnInfo.GetColumnSize() == -1 && columnInfo2.GetColumnSize() / scale < 1073741823)
					{
						return 1;
					}

					if (columnInfo.GetColumnSize() > columnInfo2.GetColumnSize() / scale)
					{
						return 1;
					}

					break;
				case 7:
					if (columnInfo.GetPrecision() > columnInfo2.GetPrecision() || columnInfo.GetScale() > columnInfo2.GetScale())
					{
						return 1;
					}

					break;
				case 8:
				case 15:
					if (columnInfo.GetPrecision() > columnInfo2.GetPrecision())
					{
						return 1;
					}

					break;
				}
			}

			return 0;
		}

		/// <summary>
		/// Combines the rename bit 4, the type bit 2 and the size bit 1 into one ColumnDiff. For
		/// example, a renamed and widened column gives flags 6.
		/// </summary>
		protected internal virtual ColumnDiff BuildColumnMapping(EvdeFen.Sql.ColumnInfo columnInfo, EvdeFen.Sql.ColumnInfo columnInfo2, MergeOptions opts)
		{
			var num = 0;
			var columnName = columnInfo.GetColumnName();
			var columnAlias = columnInfo.GetColumnAlias();
			var columnName2 = columnInfo2.GetColumnName();

			if (!SqlTableOperations.MatchColumnName(columnAlias, columnName2, opts.CaseSensitive) && SqlTableOperations.MatchColumnName(columnName, columnName2, opts.CaseSensitive))
			{
				num |= 4;
			}

			num |= this.GetTypeCompatibility(columnInfo, columnInfo2);
			num |= this.GetPrecisionConflict(columnInfo, columnInfo2, opts.SizeMultiplier);

			return new ColumnDiff(columnInfo, columnInfo2, num);
		}

		/// <summary>
		/// Does nothing when Logger is null.
		/// </summary>
		protected internal void LogMessage(int level, string prefix, string message, string[] args)
		{
			if (Logger != null)
			{
				Logger.Log(level, prefix, message, args);
			}
		}

		/// <summary>
		/// Renders parameters as name='value' pairs joined by commas. Unnamed parameters are
		/// numbered by their position among all parameters, and null values appear as 'NULL'. For
		/// example, an unnamed "a" followed by a null "id" gives p1='a',id='NULL'.
		/// </summary>
		protected internal static string BuildParameterText(EvdeFen.Sql.QueryParameterCollection queryParameterCollection)
		{
			var instance = new SqlTextBuilder();

			if (queryParameterCollection != null)
			{
				var num = 1;

				using (var enumerator = queryParameterCollection.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						var queryParameter = enumerator.Current;

						if (instance.Length() > 0)
						{
							instance.Append(",");
						}

						var name = (queryParameter.GetName() == null) ? ("p" + num) : queryParameter.GetName();
						var valueAsString = queryParameter.GetValueAsString();

						if (valueAsString == null)
						{
							valueAsString = "NULL";
						}

						instance.Append(name).Append("=").Append("'").Append(valueAsString)
							.Append("'");

						num++;
					}
				}
			}

			return instance.ToString();
		}

		/// <summary>
		/// Logs the original query text, adding an Args part only when there are parameters. Every
		/// call in this class passes null parameters, so no Args part is added.
		/// </summary>
		protected internal void LogQuery(EvdeFen.Sql.ILogger logger, int severity, EvdeFen.Sql.SqlParser query, EvdeFen.Sql.QueryParameterCollection queryParameterCollection)
		{
			if (logger != null && query != null)
			{
				var instance = new SqlTextBuilder();
				instance.Append(MessageFormatter2.Format("Executing cache query: [{0}]", query.GetOriginal()));
				var value = BuildParameterText(queryParameterCollection);

				if (!StringUtil.IsNullOrEmpty(value))
				{
					instance.Append(" ").Append(MessageFormatter2.Format("Args: [{0}].", value));
				}

				logger.Log(severity, "[" + this.Provider.GetUserConnectionId() + "|Q-Id]\t[META|Cache ] ", instance.ToString(), "META", "Cache ");
			}
		}

		/// <summary>
		/// Narrows actions 1 and 2 to a cheaper mode. History mode forces action 1, and actions
		/// other than 1 and 2 are returned unchanged.
		/// </summary>
		private int ResolveAction(EvdeFen.Sql.ILogger logger, EvdeFen.Sql.SqlTable sqlTable, CacheTableWriter.TableState state, int action, MergeOptions opts)
		{
			if (opts.HistoryMode)
			{
				action = 1;
				return action;
			}

			if (action == 1 || action == 2)
			{
				// A table that was just created or truncated has no rows to match, so insert-only
				// (3) is chosen unless CheckExistingRows asks for the check anyway.
				if ((state.TableCreated || state.Truncated) && !opts.CheckExistingRows)
				{
					return 3;
				}

				var flag = false;
				var array = state.Columns;

				for (int i = 0; i < array.Length; i++)
				{
					if (array[i].GetIsKey())
					{
						flag = true;
						break;
					}
				}

				// Without a key column in the table, without keyless upsert support in the
				// provider, and without user key columns (KeySource 1), rows cannot be matched, so
				// the action falls back to insert-only.
				if (!flag && !this.Provider.tableOptions.SupportsKeylessUpsert && !(opts.KeySource == 1 && opts.KeyColumns != null && opts.KeyColumns.Length > 0))
				{
					if (logger != null)
					{
						logger.Log(RealDbDataAccess.InfoLogLevel, "[" + this.Provider.GetUserConnectionId() + "|Q-Id]\t[SQL |Transc] ", "Optimize the action to Insert Only since there's no primary key found in the table '" + sqlTable.GetFullName('[', ']') + "'", "SQL ", "Transc");
					}

					return 3;
				}

				if (opts.UseMerge)
				{
					return 6;
				}

				return action;
			}

			return action;
		}

		/// <summary>
		/// Pairs each source column with a cached column by alias, then by name. Unmatched source
		/// columns are added, and cached columns left unpaired are removed. A pair is listed as
		/// changed only when its flags are nonzero.
		/// </summary>
		private CacheTableWriter.SchemaDiff CompareColumns(EvdeFen.Sql.ColumnInfo[] columnInfo, EvdeFen.Sql.ColumnInfo[] columnInfo2, MergeOptions opts)
		{
			var added = new ItemList<EvdeFen.Sql.ColumnInfo>();
			var changed = new ItemList<ColumnDiff>();
			var remaining = new ColumnGroup(columnInfo2);

			for (int i = 0; i < columnInfo.Length; i++)
			{
				var columnInfo3 = columnInfo[i];
				
				var num = SqlTableOperations.FindColumnIndex(columnInfo2, columnInfo3.GetColumnAlias(), opts.CaseSensitive);
				if (num == -1)
				{
					num = SqlTableOperations.FindColumnIndex(columnInfo2, columnInfo3.GetColumnName(), opts.CaseSensitive);
				}
				
				if (num > -1)
				{
					var columnInfo4 = columnInfo2[num];
					
					var fs = this.BuildColumnMapping(columnInfo3, columnInfo4, opts);
					remaining.Remove(columnInfo4);
					
					if (fs.Flags > 0)
					{
						changed.Add(fs);
					}
				}
				else
				{
					added.Add(columnInfo3);
				}
			}

			var q = new CacheTableWriter.SchemaDiff();
			q.AddedColumns = added.ToArray();
			q.ChangedColumns = changed.ToArray();
			q.RemovedColumns = remaining.ToArray();

			return q;
		}

		/// <summary>
		/// Transfer action 2 maps mode codes to loaders and throws for any other code. Otherwise
		/// transfer action 4 picks the temp-table loader in history mode and DeleteWriter outside
		/// it. Any other action throws.
		/// </summary>
		private BulkLoaderBase CreateLoader(MergeOptions opts, int mode)
		{
			if (opts.HasTransferAction(2))
			{
				switch (mode)
				{
				case 1:
					return new TempTableBulkLoader(Provider, Logger, BatchSize);
				case 6:
					return new MergeTempTableLoader(Provider, Logger, BatchSize);
				case 2:
					return new UpsertBulkLoader(Provider, Logger, BatchSize);
				case 3:
					return new InsertBulkLoader(Provider, Logger, BatchSize);
				case 4:
					return new BulkInsertWriter(Provider, Logger, BatchSize);
				case 5:
					return new DuplicateUpdater(Provider, Logger, BatchSize);
				default:
					throw new System.Exception("Unable the transfer rows because the 'Bulk Write Mode' is not supported.");
				}
			}

			if (opts.HasTransferAction(4))
			{
				if (opts.HistoryMode)
				{
					return new TempTableBulkLoader(Provider, Logger, BatchSize);
				}

				return new DeleteWriter(Provider, Logger, BatchSize);
			}

			throw new System.Exception("Unable the transfer rows because the 'Bulk Transfer Action' is not supported.");
		}

		/// <summary>
		/// The in-memory counterpart of SyncSchema, used for action 4. It starts from the cached
		/// columns, appends allowed additions, replaces changed entries and removes allowed drops,
		/// with the same schema-option checks and without DDL.
		/// </summary>
		private EvdeFen.Sql.ColumnInfo[] MergeColumns(EvdeFen.Sql.ColumnInfo[] columnInfo, EvdeFen.Sql.ColumnInfo[] columnInfo2, MergeOptions opts)
		{
			if (columnInfo2 == null || columnInfo2.Length == 0)
			{
				return this.NormalizeColumns(columnInfo);
			}

			// Transfer action 1 together with schema option 1 ignores the cached layout and uses
			// the normalized source columns.
			if (opts.HasTransferAction(1) && opts.HasSchemaOption(1))
			{
				return this.NormalizeColumns(columnInfo);
			}

			var diff = this.CompareColumns(columnInfo, columnInfo2, opts);
			var group = new ColumnGroup(columnInfo2);
			var array = diff.AddedColumns;

			for (int i = 0; i < array.Length; i++)
			{
				var columnInfo3 = array[i];

				if (!opts.HasSchemaOption(2))
				{
					throw MessageFormatter.CreateException("", "Unable to cache data. The table schema has been modified.");
				}

				group.Add(columnInfo3);
			}

			var array2 = diff.ChangedColumns;

			for (int i = 0; i < array2.Length; i++)
			{
				var fs = array2[i];
				
				if (fs.HasFlag(4))
				{
					if (!opts.HasSchemaOption(8))
					{
						continue;
					}

					var columnInfo4 = fs.Cached;
					var num = group.IndexOf(columnInfo4);

					if (num > -1)
					{
						group.Set(num, EvdeFen.Sql.ColumnInfo.CreateFrom(columnInfo4, columnInfo4.GetOrdinal(), columnInfo4.GetCatalogName(), columnInfo4.GetSchemaName(), columnInfo4.GetTableName(), columnInfo4.GetTableAlias(), columnInfo4.GetColumnName(), columnInfo4.GetColumnAlias(), columnInfo4.GetDataType(), columnInfo4.GetBinaryDataType(), columnInfo4.GetColumnSize(), columnInfo4.GetPrecision(), columnInfo4.GetScale(), columnInfo4.GetIsDbGenerated(), columnInfo4.GetIsOwnedByDB(), columnInfo4.GetIsHidden(), columnInfo4.GetIsNullable(), columnInfo4.GetIsReadonly(), columnInfo4.GetIsKey(), columnInfo4.GetIsAutoIncrement(), columnInfo4.GetDescription(), columnInfo4.GetReference()));
					}
				}

				// For code 16 the source size is scaled. For example, 50 with multiplier 3 gives
				// 150. Other types keep the source size. The rename branch does not continue, so a
				// renamed column still reaches the type and size checks.
				int columnSize;

				if (fs.Source.GetDataType() == 16)
				{
					columnSize = fs.Source.GetColumnSize() * opts.SizeMultiplier;
				}
				else
				{
					columnSize = fs.Source.GetColumnSize();
				}

				if (fs.HasFlag(2))
				{
					if (!opts.HasSchemaOption(32))
					{
						continue;
					}

					var columnInfo4 = fs.Cached;
					var num = group.IndexOf(columnInfo4);

					if (num <= -1)
					{
						continue;
					}

					// A type change takes the source's type, binary type, size, precision and
					// scale, but keeps the cached column's names and flags.
					group.Set(num, EvdeFen.Sql.ColumnInfo.CreateFrom(columnInfo4, columnInfo4.GetOrdinal(), columnInfo4.GetCatalogName(), columnInfo4.GetSchemaName(), columnInfo4.GetTableName(), columnInfo4.GetTableAlias(), columnInfo4.GetColumnName(), columnInfo4.GetColumnAlias(), fs.Source.GetDataType(), fs.Source.GetBinaryDataType(), columnSize, fs.Source.GetPrecision(), fs.Source.GetScale(), columnInfo4.GetIsDbGenerated(), columnInfo4.GetIsOwnedByDB(), columnInfo4.GetIsHidden(), columnInfo4.GetIsNullable(), columnInfo4.GetIsReadonly(), columnInfo4.GetIsKey(), columnInfo4.GetIsAutoIncrement(), columnInfo4.GetDescription(), columnInfo4.GetReference()));
				}
				else
				{
					if (!fs.HasFlag(1))
					{
						continue;
					}

					if (!opts.HasSchemaOption(16))
					{
						continue;
					}

					var columnInfo4 = fs.Cached;
					var num = group.IndexOf(columnInfo4);

					if (num <= -1)
					{
						continue;
					}

					// A size-only change replaces just the size, keeping the cached type,
					// precision and scale.
					group.Set(num, EvdeFen.Sql.ColumnInfo.CreateFrom(columnInfo4, columnInfo4.GetOrdinal(), columnInfo4.GetCatalogName(), columnInfo4.GetSchemaName(), columnInfo4.GetTableName(), columnInfo4.GetTableAlias(), columnInfo4.GetColumnName(), columnInfo4.GetColumnAlias(), columnInfo4.GetDataType(), columnInfo4.GetBinaryDataType(), columnSize, columnInfo4.GetPrecision(), columnInfo4.GetScale(), columnInfo4.GetIsDbGenerated(), columnInfo4.GetIsOwnedByDB(), columnInfo4.GetIsHidden(), columnInfo4.GetIsNullable(), columnInfo4.GetIsReadonly(), columnInfo4.GetIsKey(), columnInfo4.GetIsAutoIncrement(), columnInfo4.GetDescription(), columnInfo4.GetReference()));
				}
			}

			var array3 = diff.RemovedColumns;

			for (int i = 0; i < array3.Length; i++)
			{
				var columnInfo5 = array3[i];

				if (!opts.HasSchemaOption(4))
				{
					continue;
				}

				group.Remove(columnInfo5);
			}

			return group.ToArray();
		}

		/// <summary>
		/// Compares positions in the order list, and true means the first code ranks later. Callers
		/// check that both codes are in the list first.
		/// </summary>
		private bool IsWiderType(int first, int second, ItemList<int> order)
		{
			var num = order.IndexOf(first);
			var num2 = order.IndexOf(second);

			if (num > num2)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns copies in which the column name and column alias are both the alias, falling
		/// back to the name. The table name and table alias are handled the same way.
		/// </summary>
		private EvdeFen.Sql.ColumnInfo[] NormalizeColumns(EvdeFen.Sql.ColumnInfo[] columnInfo)
		{
			var array = new EvdeFen.Sql.ColumnInfo[columnInfo.Length];

			for (int i = 0; i < columnInfo.Length; i++)
			{
				var columnInfo2 = columnInfo[i];
				var text = (columnInfo2.GetColumnAlias() == null) ? columnInfo2.GetColumnName() : columnInfo2.GetColumnAlias();
				var text2 = (columnInfo2.GetTableAlias() == null) ? columnInfo2.GetTableName() : columnInfo2.GetTableAlias();
				array[i] = EvdeFen.Sql.ColumnInfo.CreateFrom(columnInfo2, columnInfo2.GetOrdinal(), columnInfo2.GetCatalogName(), columnInfo2.GetSchemaName(), text2, text2, text, text, columnInfo2.GetDataType(), columnInfo2.GetBinaryDataType(), columnInfo2.GetColumnSize(), columnInfo2.GetPrecision(), columnInfo2.GetScale(), columnInfo2.GetIsDbGenerated(), columnInfo2.GetIsOwnedByDB(), columnInfo2.GetIsHidden(), columnInfo2.GetIsNullable(), columnInfo2.GetIsReadonly(), columnInfo2.GetIsKey(), columnInfo2.GetIsAutoIncrement(), columnInfo2.GetDescription(), columnInfo2.GetReference());
			}

			return array;
		}

		/// <summary>
		/// Result of CompareColumns: source columns missing from the cache, cached columns missing
		/// from the source, and matched pairs with nonzero flags.
		/// </summary>
		internal sealed class SchemaDiff
		{
			public EvdeFen.Sql.ColumnInfo[] AddedColumns;

			public EvdeFen.Sql.ColumnInfo[] RemovedColumns;

			public ColumnDiff[] ChangedColumns;
		}

		/// <summary>
		/// Per-table data shared by WriteRows, TransferRows, PrepareColumns, TruncateTable and
		/// ResolveAction. Backup is restored when a transfer fails and dropped when WriteRows
		/// discards the state. TableCreated and Truncated let ResolveAction choose insert-only.
		/// </summary>
		internal sealed class TableState
		{
			public BackupStrategy Backup;

			public EvdeFen.Sql.ColumnInfo[] Columns;

			public int[] ColumnMap;

			public bool TableExists;

			public bool TableCreated;

			public bool Truncated;

			public TableState()
			{
				Backup = null;
				Columns = null;
				ColumnMap = null;
				TableExists = false;
				TableCreated = false;
				Truncated = false;
			}
		}
	}
}
