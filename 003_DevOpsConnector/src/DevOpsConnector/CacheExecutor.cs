/*
 * Runs a parsed CACHE statement. It first validates the statement, then picks a data access: an
 * open named transaction, an injected one, or a freshly connected cache access. It then opens,
 * commits or rolls back a cache transaction, renames a table, copies rows from a live query into a
 * cache table, or applies deleted rows. For queries, the live rows pass through a chain of
 * result-set wrappers before the transfer engine merges them, and the outcome comes back as a
 * one-row summary. Named transactions sit in a static dictionary shared by every instance and
 * guarded by Monitor locks.
 */
using System;
using System.Runtime.CompilerServices;
using DevOpsConnector;
using EvdeFen.Sql;


namespace DevOpsConnector {
	/// <summary>
	/// Statement executor for CACHE commands. Merge settings are held in Options, which
	/// BuildOptions fills from the connection string and the statement's own options.
	/// </summary>
	internal class CacheExecutor : StatementBase {
		/// <summary>
		/// Null until BuildOptions runs from ResolveCacheTable, and reset by SetParser.
		/// InitializeParameters, CreateTempTableName and ExecuteCacheQuery dereference it, so
		/// ResolveCacheTable must run after the parser is set and before execution.
		/// </summary>
		public MergeOptions Options;

    /// <summary>
    /// The default constructor turns tracking on, which makes InitializeParameters require the
    /// provider capability.
    /// </summary>
    public CacheExecutor() : this(true) {
    }

	/// <summary>
	/// Column lists of source tables, keyed by StringUtil.Tj of the full table name.
	/// ExecuteCacheQuery fills it lazily, and this class never removes entries, so a table is
	/// looked up at most once per instance.
	/// </summary>
	private CacheDictionary<string, ColumnGroup> columnCache = new CacheDictionary<string, ColumnGroup>();
	/// <summary>
	/// When true, ExecuteLiveQuery runs through the dialect's Ve call and ExecuteCacheQuery skips
	/// DeletedFlagResultSet.
	/// </summary>
	private bool changeDataCapture = false;
	/// <summary>
	/// Decides who drops the temp table: CreateResultSet drops it after each run while this is
	/// false, and Close drops it once this is true.
	/// </summary>
	private bool isPrepared = false;
	
	public CacheExecutor(bool tracking) {
		// With tracking set, InitializeParameters throws unless the request context reports
		// ProviderFeature.O.
		isTracking = tracking;
	}
	
  public void SetDataAccess(IDataAccess access) {
    // An access set here takes priority over transfer in GetTransferEngine and
    // GetTargetDataAccess. It also stops PrepareForExecution from creating its own connection.
    dataAccess = access;
  }
  
  public void SetFilter(ISyncFilter syncFilter) {
    // Any filter set here is later chained with a column-name transformer in BuildFilter.
    filter = syncFilter;
  }
  
  public void SetColumnDefinitions(SqlCollection<SqlColumnDefinition> definitions) {
    // A non-empty collection forces ExecuteCacheQuery to wrap rows in SchemaOverrideResultSet,
    // even when no other override is requested.
    columnDefinitions = definitions;
  }
  
  public override void SetParser(SqlParser sqlParser) {
    base.SetParser(sqlParser);
    // BuildOptions only builds when Options is null, so clearing it here makes the next
    // ResolveCacheTable rebuild the settings from the new parser.
    Options = null;
  }
  
  public override void ResolveCacheTable() {
    base.ResolveCacheTable();
    // Runs after the base resolution. If requestContext is still null, BuildOptions leaves Options
    // null.
    this.BuildOptions();
  }
  
  public override void Close() {
    // transfer is only assigned in PrepareForExecution, so only a connection this class opened is
    // disconnected here. Named-transaction accesses stay open for COMMIT or ROLLBACK.
    if (transfer is IDataAccess) {
      ((IDataAccess) transfer).Disconnect();
    }
    // Clearing the field keeps a second Close from disconnecting again.
    transfer = null;
    if (isPrepared) {
      // A prepared statement reuses the temp table name kept in Options.D across executions, so it
      // is dropped only here.
      DropTempTable(Options.D);
    }
    base.Close();
  }
  
  public override IDataStatement PrepareStatement() {
    // Set before delegating, so that CreateResultSet's finally block keeps the temp table for
    // later executions.
    isPrepared = true;
    IDataStatement result = base.PrepareStatement();
    return result;
  }

    protected internal override void InitializeParameters() {
      base.InitializeParameters();
		SqlCacheStatement cache;
		SqlStatement cacheStatement;
		// Checks run in this order: capability, parser, cache statement, then the kind of inner
		// statement. Each failure throws an ExecutionException built by MessageFormatter.I.
		if(isTracking && !requestContext.HasCapability(ProviderFeature.O)) {
			throw MessageFormatter.I("CacheStatement", "The provider does not allow the \"{0}\" operation.", "CACHE");
		}
		if(base.parser == null) {
			throw MessageFormatter.I("ExecutionException", "Invalid query [{0}].", "<NULL>");
		}
		if(base.parser.GetCache() == null) {
			throw MessageFormatter.I("ExecutionException", "Invalid query [{0}].", base.parser.GetOriginal());
		}
		cache = base.parser.GetCache();
		cacheStatement = cache.GetCacheStatement();
		// A missing inner statement is accepted only for RENAME and transaction commands, which
		// carry their data in the cache statement itself.
		if(cacheStatement == null) {
			if(!cache.IsRenameStatement() && !cache.IsTransactionStatement()) {
				throw MessageFormatter.I("ExecutionException", "Invalid query [{0}].", base.parser.GetOriginal());
			}
		}
		else if(cacheStatement is SqlGetDeletedStatement || (cacheStatement is SqlSelectStatement && ((SqlSelectStatement) cacheStatement).GetTables().Size() == 1 && !(cacheStatement is SqlSelectIntoStatement))) {
			// This applies to GET DELETED and to single-table SELECT that is not SELECT INTO. The
			// batch size must be at least 1, so 0 is rejected.
			if (Options.H < 1) {
				throw new Exception(MessageFormatter.F("Invalid batch size: [{0}]", Options.H));
			}
			// The transaction size is checked only when no transaction id is given (bwi). Values
			// below -1 are rejected, so -1 and 0 still pass.
			if (Options.bwi && Options.s < -1) {
				throw new Exception(MessageFormatter.F("Invalid transaction size: [{0}]", Options.s));
			}
		}
		else if(!(cache.GetCacheStatement() is SqlPassThroughStatement)) {
			// Anything else that is not pass-through SQL is rejected, for example a SELECT over
			// two tables or a SELECT INTO.
			throw MessageFormatter.I("ExecutionException", "Unsupported cache query: {0}", CreateSqlBuilder().Build(cacheStatement));
		}
	}
  
  protected internal override void PrepareForExecution() {
	SqlCacheStatement cache = base.parser.GetCache();
	string transactionId = cache.GetTransactionId();
	// Transaction commands open or look up their own connections in the Open/Commit/Rollback
	// methods, so nothing is prepared here.
	if(cache.IsTransactionStatement()) {
	}
	else if(StringUtil.QL(transactionId)) {
		// Without a transaction id, a new cache access is created and connected only if none was
		// injected or created earlier. It is stored in transfer as ITransferEngine, so the
		// returned object must implement both interfaces.
		if(dataAccess == null && transfer == null) {
			  IDataAccess access = requestContext.CreateCacheDataAccess(true);
        transfer = (ITransferEngine) access;
			access.Connect();
		}
	}
	else {
		// A named transaction reuses the access registered by an earlier OPEN. This replaces any
		// injected dataAccess for the rest of the execution.
		dataAccess = FindTransaction(transactionId);
		if(dataAccess == null) {
			throw MessageFormatter.I("ExecutionException", "The transaction [{0}] does not exist.", transactionId);
		}
	}
  }

    protected internal override IResultSet CreateResultSet() {
		SqlCacheStatement cache = this.PrepareCacheStatement(base.parser.GetCache());
		SqlStatement cacheStatement = cache.GetCacheStatement();
		string transactionId = cache.GetTransactionId();
		// Returns a new name only when Options.D is empty. Otherwise it returns null, and the drop
		// in finally does nothing.
		string tempTable = this.CreateTempTableName();
		SyncLogger.Log("Execute Cache", base.parser.GetOriginal());
		try {
			IResultSet result;
			// Transaction and rename flags are tested before the statement type, because those
			// commands may have no inner statement at all.
			if(cache.IsOpenTransaction()) {
				result = this.OpenCacheTransaction(transactionId);
			}
			else if(cache.IsCommitTransaction()) {
				result = this.CommitCacheTransaction(transactionId);
			}
			else if(cache.IsRollbackTransaction()) {
				result = this.RollbackCacheTransaction(transactionId);
			}
			else if(cache.IsRenameStatement()) {
				result = this.RenameTable(cache.GetTable(), cache.GetNewTableName());
			}
			else if(cacheStatement is SqlSelectStatement || cache.GetCacheStatement() is SqlPassThroughStatement) {
				result = this.ExecuteCacheQuery();
			}
			else if(cacheStatement is SqlGetDeletedStatement) {
				result = GetResultType();
			}
			else {
				throw MessageFormatter.I("CacheStatement", "Unsupported cache query: {0}", CreateSqlBuilder().Build(cache.GetCacheStatement()));
			}
			return result;
		}
		finally {
			// For unprepared statements the temp table lives for a single execution. DropTempTable
			// ignores a null or empty name.
			if(isPrepared == false) {
				DropTempTable(tempTable);
			}
		}
	}

    protected internal override IResultSet WrapResultSet(IResultSet resultSet) {
		// The affected row count is read before the base wrapper replaces resultSet.
		long rowsAffected = resultSet.GetRowsAffected();
		if (base.parser.GetCache() != null) {
			requestContext.LogMessage(MessageFormatter2.F("Cache: {0} rows inserted or updated.", rowsAffected), 1, "META", "Cache ");
		} else {
			// Without a cache statement, offline connections report the run through ColumnLister.U
			// with the start time and row count.
			if (requestContext.IsOffline()) {
				ColumnLister.U(requestContext, base.parser, executionMode, rowsAffected, startTime);
			}
		}
		resultSet = base.WrapResultSet(resultSet);
		IMetadataProvider metadata = requestContext.GetSchemaCache();
		metadata.R(GetResolvedTable(), base.parser, resultSet);
		IResultSet wrapped = resultSet;
		return wrapped;
	}


    private void BuildOptions() {
      // Builds the settings at most once per parser, since SetParser resets Options to null. It
      // needs both the connection string and the statement options.
      if (Options == null && requestContext != null) {
        AliasContext context = null;
        try {
				// Statement options are merged over the full connection string, with option names
				// lowercased by ToOptionMap. Any parse failure is rethrown as a plain Exception
				// carrying StringUtil.LD's message.
				context = AliasContext.h(requestContext.GetFullConnectionString(), ToOptionMap(base.parser.GetCache().GetOptions()), null);
        } catch (Exception ex) {
          throw new Exception(StringUtil.LD(ex));
        }
        // When no temp table prefix is configured, the default "evdefen_c_temp" is used.
        if (StringUtil.QL(context.bxn)) {
          context.bxn = "evdefen_c_temp";
        }
        SqlCacheStatement cache;
        cache = base.parser.GetCache();
        // A null cache statement is replaced by an empty SqlCacheStatement so that the flag reads
        // below do not throw.
        cache = cache == null ? new SqlCacheStatement((EvdeFen.Sql.Dialect) null) : cache;
        SqlStatement cacheStatement = cache.GetCacheStatement();
        Options = new MergeOptions();
        // A schema-only statement gives t = 1, a query or pass-through gives 3, GET DELETED gives
        // 4, and anything else gives 0. ExecuteCacheQuery switches to execution mode 2 when t is 1
        // or less.
        if (!cache.IsSchemaOnly()) {
          if (cacheStatement is SqlQueryStatement || cacheStatement is SqlPassThroughStatement) {
            Options.t = 3;
          } else {
            if (cacheStatement is SqlGetDeletedStatement) {
              Options.t = 4;
            } else {
              Options.t = 0;
            }
          }
        } else {
          Options.t = 1;
        }
        // x starts at 58 or 0, and drop-existing then sets bit 1. For example, keep-schema
        // together with drop-existing gives 58 | 1 = 59.
        if (cache.IsKeepSchema() || !context.a) {
          Options.x = 58;
        } else {
          Options.x = 0;
        }
        if (cache.IsDropExisting() || context.s) {
          Options.x |= 1;
        }
        // V is a bit set: truncate adds 1, N adds 2 and bxe adds 4. Truncate with bxe therefore
        // gives 5.
        Options.V = 0;
        if (cache.IsTruncate() || context.bxl) {
          Options.V |= 1;
        }
        if (context.N) {
          Options.V |= 2;
        }
        if (context.bxe) {
          Options.V |= 4;
        }
        // When both bxh and bxi are set, bxh wins and p is 1.
        if (context.bxh) {
          Options.p = 1;
        } else {
          if (context.bxi) {
            Options.p = 2;
          } else {
            Options.p = 0;
          }
        }
        Options.U = false;
        Options.H = context.bwv;
        Options.s = context.bxk;
        Options.g = context.E;
        Options.D = null;
        // bwh is the inverse of context.bwz. BuildFilter adds a unique-name transformer whenever
        // it is true.
        Options.bwh = !context.bwz;
        Options.K = context.bxc;
        // bwi is true only when the statement has no transaction id. InitializeParameters
        // validates the transaction size only in that case.
        Options.bwi = StringUtil.QL(cache.GetTransactionId());
        Options.W = context.k ? 0 : 1;
        Options.o = context.bxm;
        Options.Y = context.V;
        Options.bwk = true;
        Options.k = context.bxn;
        Options.b = context.u;
        Options.A = context.e;
        Options.bwl = context.bxq;
        Options.J = context.F;
        Options.bwm = context.bxs;
        Options.v = context.c;
        // For each of B and U, the result is 0 when empty, 1 when StringUtil.yc accepts the value,
        // and 2 otherwise. An exception is swallowed, leaving the remaining field as MergeOptions
        // created it.
        try {
          if (StringUtil.QL(context.B)) {
            Options.bwr = 0;
          } else {
            if (StringUtil.yc(context.B, false)) {
              Options.bwr = 1;
            } else {
              Options.bwr = 2;
            }
          }
          if (StringUtil.QL(context.U)) {
            Options.bws = 0;
          } else {
            if (StringUtil.yc(context.U, false)) {
              Options.bws = 1;
            } else {
              Options.bws = 2;
            }
          }
        } catch (Exception) {
        }
      }
    }

    private SqlCacheStatement PrepareCacheStatement(SqlCacheStatement cache) {
			// Applies an OrderingClause set with the cache catalog and schema to the statement.
			// The temporary parser only wraps the same instance for Modify, and that same instance
			// is returned.
			OrderingClause ordering = new OrderingClause();
			ordering.O(requestContext.GetCacheCatalog());
			ordering.a(requestContext.GetCacheSchema());
			ordering.X(7);
			SqlParser cacheParser = new SqlParser((string) null, (SqlStatement) cache, StatementType.CACHE);
			ordering.Modify(cacheParser);
			SqlCacheStatement prepared = cache;
			return prepared;
		}

		private IResultSet OpenCacheTransaction(string transactionId) {
			// A missing id is rejected before taking the lock.
			if(StringUtil.QL(transactionId)) {
				throw MessageFormatter.I("ExecutionException", "Transaction Id was missing.", new object[0]);
			}
			bool lockTaken = false;
			CacheDictionary<string, IDataAccess> transactions = OpenTransactions;
			try {
				// The lock is the shared static dictionary, so open, commit, rollback and lookup
				// are serialized across all instances.
				System.Threading.Monitor.Enter(transactions, ref lockTaken);
				// Ids are normalized with StringUtil.TB, and the same form is used by every lookup
				// of this dictionary.
				string key = StringUtil.TB(transactionId);
				// A duplicate id throws while the lock is held, and finally still releases it.
				if(OpenTransactions.ContainsKey(key)) {
					throw MessageFormatter.I("ExecutionException", "Transaction [{0}] is already open.", transactionId);
				}
				// The access is connected and its transaction begun before it is registered. If
				// either step throws, nothing is added to the dictionary.
				IDataAccess access = requestContext.CreateCacheDataAccess(true);
				access.Connect();
				access.BeginTransaction();
				OpenTransactions.c(key, access);
			}
			finally {
				if(lockTaken) {
					System.Threading.Monitor.Exit(transactions);
				}
			}
			if(logger != null) {
				logger.Log(3, "[" + requestContext.GetUserConnectionId() + "|Q-Id]\t[" + "SQL " + "|" + "Transc" + "] ", "The transaction '" + transactionId + "' is opened.", "SQL ", "Transc");
			}
			// Transaction commands return a result built by ResultSetBuilder with no cache
			// statement attached.
			IResultSet result = new ResultSetBuilder(requestContext, (SqlCacheStatement) null).S(0).n();
			return result;
		}

		private IResultSet CommitCacheTransaction(string transactionId) {
			if(StringUtil.QL(transactionId)) {
				throw MessageFormatter.I("ExecutionException", "Transaction Id was missing.", new object[0]);
			}
      bool lockTaken = false;
      CacheDictionary<string, IDataAccess> transactions = OpenTransactions;
			IDataAccess access;
			try {
				System.Threading.Monitor.Enter(transactions, ref lockTaken);
				string key = StringUtil.TB(transactionId);
				// An unknown id throws, and finally still releases the lock.
				if(OpenTransactions.ContainsKey(key)) {
					access = OpenTransactions.P(key);
				}
				else {
					throw MessageFormatter.I("ExecutionException", "The transaction [{0}] does not exist.", transactionId);
				}
				// Commit, disconnect and removal run in that order. If commit or disconnect
				// throws, the entry stays in the dictionary.
				access.CommitTransaction();
				access.Disconnect();
				OpenTransactions.E(key);
			}
			finally {
				if (lockTaken) {
					System.Threading.Monitor.Exit(transactions);
        }
			}
			if(logger != null) {
				logger.Log(3, "[" + requestContext.GetUserConnectionId() + "|Q-Id]\t[" + "SQL " + "|" + "Transc" + "] ", "The transaction '" + transactionId + "' is committed.", "SQL ", "Transc");
			}
			IResultSet result = new ResultSetBuilder(requestContext, (SqlCacheStatement) null).S(0).n();
			return result;
		}

		private IResultSet RollbackCacheTransaction(string transactionId) {
			if(StringUtil.QL(transactionId)) {
				throw MessageFormatter.I("ExecutionException", "Transaction Id was missing.", new object[0]);
			}
      bool lockTaken = false;
      CacheDictionary<string, IDataAccess> transactions = OpenTransactions;
			IDataAccess access;
			try {
				System.Threading.Monitor.Enter(transactions, ref lockTaken);
				string key = StringUtil.TB(transactionId);
				if(OpenTransactions.ContainsKey(key)) {
					access = OpenTransactions.P(key);
				}
				else {
					throw MessageFormatter.I("ExecutionException", "The transaction [{0}] does not exist.", transactionId);
				}
				// Mirrors commit: the rollback must succeed before the access is disconnected and
				// removed.
				access.RollbackTransaction();
				access.Disconnect();
				OpenTransactions.E(key);
			}
			finally {
				if (lockTaken) {
					System.Threading.Monitor.Exit(transactions);
        }
			}
			if(logger != null) {
				logger.Log(3, "[" + requestContext.GetUserConnectionId() + "|Q-Id]\t[" + "SQL " + "|" + "Transc" + "] ", "The transaction '" + transactionId + "' is rollbacked.", "SQL ", "Transc");
			}
			IResultSet result = new ResultSetBuilder(requestContext, (SqlCacheStatement) null).S(0).n();
			return result;
		}

		private IResultSet RenameTable(SqlTable table, string newName) {
			// Both the old and the new name are required. An empty name is rejected before any SQL
			// is built.
			if(table == null || StringUtil.QL(table.GetName()) || StringUtil.QL(newName)) {
				throw new Exception("Cannot rename table without original name and new name");
			}
			AlterTableAction action = new ReNameTableAction(new SqlTable(newName));
			SqlAlterTableStatement alter = new SqlAlterTableStatement((EvdeFen.Sql.Dialect) null);
			alter.SetAlterTableAction(action);
			alter.SetTable(table);
			SqlBuilder builder = SqlBuilder.CreateBuilder();
			builder.SetStatement(alter);
			// The ALTER TABLE text is generated with SqlBuilder and parsed again to get an
			// SQLQuery for the target access.
			SQLQuery query = new SQLQuery(SqlParser.Parse(builder.Build()), 1, (string) null, (string) null);
			if(logger != null) {
				logger.Log(4, "[" + requestContext.GetUserConnectionId() + "|Q-Id]\t[" + "EXEC" + "|" + "Orignl" + "] ", "Executing SQL: '" + query.GetQuery().GetOriginal() + "'.", "EXEC", "Orignl");
			}
			try {
				// Runs on the named transaction's access if one was found, otherwise on the
				// connection opened in PrepareForExecution. The statement is kept in the base
				// statement field.
				statement = this.GetTargetDataAccess().CreateStatement(query);
				IResultSet executed = this.GetTargetDataAccess().ExecuteQuery(statement, new QueryParameterCollection(), 0);
				if(logger != null) {
					logger.Log(3, "[" + requestContext.GetUserConnectionId() + "|Q-Id]\t[" + "EXEC" + "|" + "Orignl" + "] ", "Executed SQL: '" + query.GetQuery().GetOriginal() + "'.", "EXEC", "Orignl");
				}
				IResultSet result = executed;
				return result;
			}
			catch(Exception ex) {
				if(logger != null) {
					logger.Log(1, "[" + requestContext.GetUserConnectionId() + "|Q-Id]\t[" + "SQL " + "|" + "Transc" + "] ", "Error: " + StringUtil.LD(ex), "SQL ", "Transc");
				}
				// Errors are logged at level 1 and rethrown unchanged.
				throw ;
			}
		}

    private IResultSet ExecuteLiveQuery(string sql, QueryParameterCollection queryParameters, int mode, bool passThrough) {
      StatementBase executor;
      // Without a direct access, the SQL runs through a nested executor that shares this request
      // context, timeout and execution mode. Pass-through SQL gets a DirectStatementExecutor with
      // an unparsed parser and result type 1.
      if (directAccess == null) {
            if (passThrough) {
				executor = new DirectStatementExecutor();
				executor.SetContext(requestContext);
				executor.SetParser(new SqlParser(sql, (SqlStatement) null, StatementType.UNPARSED));
				executor.SetResultType(1);
				executor.ResolveCacheTable();
            } else {
				// Parsed SQL gets an executor from the factory. If that executor is an
				// AutoCacheQueryBase, it is set to cache mode 1.
				executor = new ExecutorFactory().VB(requestContext, 1, sql);
              if (executor is AutoCacheQueryBase) {
                ((AutoCacheQueryBase) executor).SetCacheMode(1);
              }
            }
			executor.SetTimeout(base.GetTimeout());
			executor.SetExecutionMode(mode);
			IResultSet liveResult = executor.ExecuteQuery2(queryParameters);
        return liveResult;
          }
      if (passThrough) {
            // Pass-through text is wrapped unparsed, while other SQL is parsed first.
            statement = directAccess.CreateStatement(new SQLQuery(new SqlParser(sql, (SqlStatement) null, StatementType.UNPARSED), 1));
      } else {
        statement = directAccess.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1));
      }
      statement.SetTimeout(base.GetTimeout());
      // Change data capture is routed through the real database dialect, and only when the direct
      // access is a RealDbDataAccess.
      if (changeDataCapture && directAccess is RealDbDataAccess) {
        Dialect2 dialect = ((RealDbDataAccess) directAccess).GetDialect();
        IResultSet cdcResult = dialect.Ve(statement, queryParameters);
        return cdcResult;
      } else {
        IResultSet result = directAccess.ExecuteQuery(statement, queryParameters, mode);
        return result;
      }
    }

    private IResultSet ExecuteCacheQuery() {
      // The Clock.T timestamps taken here give the elapsed times in milliseconds that are logged
      // for retrieval, transformation and the whole run.
      long started = Clock.T();
      ITransferEngine engine = this.GetTransferEngine();
      SqlCacheStatement cache = base.parser.GetCache();
      string sql;
      int mode = executionMode;
      ColumnGroup columns = null;
      bool passThrough = false;
      // Flag bit 1 of the merge options asks for the source table's column definitions to override
      // the live schema.
      bool overrideSchema = Options.d(1);
      SqlStatement cacheStatement = cache.GetCacheStatement();
      bool hasJoins = false;

      if (cacheStatement is SqlQueryStatement) {
        // Schema-only and other t ≤ 1 modes run the live query in execution mode 2 instead of the
        // statement's own mode.
        if (Options.t <= 1) {
          mode = 2;
        }
        // Joins count as present when the join list is non-empty or the table has a nested join.
        // Column lookup only makes sense for a single table.
        if (!((((SqlQueryStatement) cacheStatement).GetJoins() == null || ((SqlQueryStatement) cacheStatement).GetJoins().Size() == 0) && cacheStatement.GetTable().GetNestedJoin() == null)) {
          hasJoins = true;
        }
        if (overrideSchema && !hasJoins) {
          SqlTable table = cacheStatement.GetTable();
          String tableKey = StringUtil.Tj(table.GetFullName());
          // Columns come from the request context or from the direct access, whichever applies,
          // and are fetched once per table key.
          if (!columnCache.ContainsKey(tableKey)) {
            if (directAccess == null) {
              columnCache.c(tableKey, new ColumnGroup(requestContext.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName())));
            } else {
              columnCache.c(tableKey, new ColumnGroup(directAccess.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName())));
            }
          }
          columns = columnCache.P(tableKey);
        }
        SqlBuilder builder = SqlBuilder.CreateBuilder();
        builder.SetBuildOptions(requestContext.GetRebuildOptions());
        builder.SetStatement(cacheStatement);
        sql = builder.Build();
      } else {
        // Any statement that is not a query must be pass-through here, since InitializeParameters
        // rejected other kinds.
        SqlPassThroughStatement passThroughStatement = (SqlPassThroughStatement) cacheStatement;
        sql = passThroughStatement.GetSqlText();
        passThrough = true;
      }
      IResultSet resultSet = this.ExecuteLiveQuery(sql, parameters, mode, passThrough);
      long retrieved = Clock.T();
      if (logger != null) {
        logger.Log(2, "[" + requestContext.GetUserConnectionId() + "|Q-Id]\t[" + "SQL " + "|" + "Cache " + "] ", "Retrieving the live ResultSet is finished. Elapsed time: " + (retrieved - started) + "ms", "SQL ", "Cache ");
      }
      // NaN values are turned into nulls first, so every later wrapper sees nulls instead.
      resultSet = new NanToNullResultSet(resultSet);
      if (overrideSchema || Options.o > 0 || (columnDefinitions != null && columnDefinitions.Size() > 0)) {
        ColumnGroup overrideColumns = columns;
        // When both bwp and l are set, only the explicit column definitions and options drive the
        // override, not the looked-up columns.
        if (Options.bwp && Options.l) {
          overrideColumns = null;
        }
        resultSet = new SchemaOverrideResultSet(resultSet, overrideColumns, columnDefinitions, Options, hasJoins);
      }
      // A filter is only added when the user supplied one or a column-name transformer is needed.
      ISyncFilter syncFilter = BuildFilter(engine);
      if (syncFilter != null) {
        SqlParser queryParser = new SqlParser(sql, cacheStatement, StatementType.SELECT);
        resultSet = new TransformingResultSet(syncFilter, queryParser, resultSet);
      }
      // With E set, deletes are flagged by DeletedFlagResultSet unless change data capture is on.
      // Without E, the SoftDelete mode also adds that flag, and otherwise bwu adds sync markers
      // and records the key column in Options.G.
      if (Options.E) {
        if (changeDataCapture) {
          if (Options.bwp && Options.l) {
            resultSet = new RowIndexResultSet(resultSet);
          }
          if (logger != null) {
            logger.Log(2, "[" + requestContext.GetUserConnectionId() + "|Q-Id]\t[" + "SQL " + "|" + "Cache " + "] ", "Change data capture is always employing the soft_delete mechanism whatever the ReplicateOption is set to", "SQL ", "Cache ");
          }
        } else {
          resultSet = new DeletedFlagResultSet(resultSet);
        }
      } else {
        // Compared through StringUtil.yr, so the exact match rule is that helper's.
        if (StringUtil.yr(Options.bwm, "SoftDelete")) {
          resultSet = new DeletedFlagResultSet(resultSet);
        } else {
          if (Options.bwu) {
            resultSet = new SyncMarkerResultSet(resultSet);
            Options.G = ((SyncMarkerResultSet) resultSet).FindKeyColumnName();
          }
        }
      }
      long transformed = Clock.T();
      if (logger != null) {
        logger.Log(2, "[" + requestContext.GetUserConnectionId() + "|Q-Id]\t[" + "SQL " + "|" + "Cache " + "] ", "Transforming ResultSet is finished. Elapsed time: " + (transformed - retrieved) + "ms", "SQL ", "Cache ");
      }
      try {
        if (requestContext.sequenceNumber > 0) {
          // A positive sequence number wraps the rows in TrialResultSet.
          resultSet = new TrialResultSet(resultSet, requestContext.sequenceNumber);
        }
        // MaxKeyResultSet is the outermost wrapper, so it sees every row the engine reads. It
        // supplies the last key and the key list that go into the summary.
        resultSet = new MaxKeyResultSet(resultSet, Options, changeDataCapture);
        MergeResult mergeResult = engine.m(resultSet, cache.GetTable(), Options);
        IResultSet summary = CreateResultSummary(mergeResult, requestContext, ((MaxKeyResultSet) resultSet).GetLastKey(), ((MaxKeyResultSet) resultSet).GetKeyList());
        return summary;
      } catch (Exception ex) {
        if (logger != null) {
          logger.Log(0, "[" + requestContext.GetUserConnectionId() + "|Q-Id]\t[" + "META" + "|" + "Cache " + "] ", "Cache failed: " + StringUtil.LD(ex), "META", "Cache ");
        }
        throw ;
      } finally {
        // Closing the outermost wrapper; errors from Close are swallowed so they cannot replace an
        // exception from the merge.
        try {
          if (resultSet != null) {
            resultSet.Close();
          }
        } catch (Exception) {
        }
        long finished = Clock.T();
        if (logger != null) {
          logger.Log(2, "[" + requestContext.GetUserConnectionId() + "|Q-Id]\t[" + "SQL " + "|" + "Cache " + "] ", "Caching is finished. Elapsed time: " + (finished - started) + "ms", "SQL ", "Cache ");
        }
      }
    }

    /// <summary>
    /// Handles GET DELETED. It merges the rows returned by the deleted-rows query into the cache
    /// table, wrapped only in MaxKeyResultSet.
    /// </summary>
    public IResultSet GetResultType() {
			SqlCacheStatement cache = base.parser.GetCache();
			ColumnInfo[] columns;
			try {
				SqlTable table = cache.GetTable();
				// Any failure while reading the destination columns is treated the same as the
				// table not existing.
				columns = this.GetTargetDataAccess().GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
			}
			catch(Exception) {
				columns = null;
			}
      if (columns != null && columns.Length != 0) {
			ITransferEngine engine = this.GetTransferEngine();
			SqlGetDeletedStatement deleted = (SqlGetDeletedStatement) cache.GetCacheStatement();
			SqlBuilder builder = SqlBuilder.CreateBuilder();
			builder.SetBuildOptions(requestContext.GetRebuildOptions());
			builder.SetStatement(deleted);
			string sql = builder.Build();
			// Uses the statement's own execution mode, and, unlike ExecuteCacheQuery, adds no
			// schema override or filter.
			IResultSet resultSet = this.ExecuteLiveQuery(sql, parameters, executionMode, false);
			try {
				resultSet = new MaxKeyResultSet(resultSet, Options, changeDataCapture);
				MergeResult mergeResult = engine.m(resultSet, cache.GetTable(), Options);
				IResultSet summary = CreateResultSummary(mergeResult, requestContext, ((MaxKeyResultSet) resultSet).GetLastKey(), ((MaxKeyResultSet) resultSet).GetKeyList());
				return summary;
			}
			catch(Exception ex) {
				if (logger != null) {
					logger.Log(0, "[" + requestContext.GetUserConnectionId() + "|Q-Id]\t[" + "META" + "|" + "Cache " + "] ", "Delete from Cache failed: " + StringUtil.LD(ex), "META", "Cache ");
				}
				throw ;
			}
			finally {
				try {
					if (resultSet != null) {
						resultSet.Close();
					}
				}
				catch(Exception) {
				}
			}
		}
		else {
        if (logger != null) {
          logger.Log(2, "[" + requestContext.GetUserConnectionId() + "|Q-Id]\t[" + "META" + "|" + "Cache " + "] ", "Skipping GetDeleted: The Destination table does not exist.", "META", "Cache ");
        }

			// A missing destination returns a summary from an empty MergeResult, with no last key
			// and no key list.
			IResultSet empty = CreateResultSummary(new MergeResult(), requestContext, (object) null, (string) null);
			return empty;
		}
	}

    /// <summary>
    /// Creates a name only when Options.D is empty. The name is registered with TempTableManager
    /// and stored in Options.D, so later calls return null.
    /// </summary>
    private string CreateTempTableName() {
      string tableName;
      if (StringUtil.QL(Options.D)) {
        tableName = TempTableManager.T(this, IntervalValue.O());
            TempTableManager.u(tableName, true);
        Options.D = tableName;
        string created = tableName;
        return created;
      } else {
        string none = null;
        return none;

      }
    }
    private void DropTempTable(string tableName) {
      // Null or empty names are ignored, so callers may pass the null returned by
      // CreateTempTableName.
      if (!StringUtil.QL(tableName)) {
            TempTableManager.P(tableName);
          }
        }

		private ITransferEngine GetTransferEngine() {
			ITransferEngine engine;
			// An injected or transaction access wins over transfer but must also implement
			// ITransferEngine, otherwise this throws.
			if(dataAccess != null) {
				if(dataAccess is ITransferEngine) {
					engine = (ITransferEngine) dataAccess;
					return engine;
				}
				throw new Exception("Unable to cast the DataContext to IBulkTransfer");
			}
			if(transfer == null) {
				throw new Exception("Unable to cast the DataContext to IBulkTransfer");
			}
			engine = transfer;
			return engine;
		}

		private IDataAccess GetTargetDataAccess() {
			IDataAccess access;
			// Same priority as GetTransferEngine: dataAccess first, then the connection held in
			// transfer.
			if(dataAccess != null) {
				access = dataAccess;
				return access;
			}
			if(!(transfer is IDataAccess)) {
				throw new Exception("Unable to cast the Transfer to IDataAccess");
			}
			access = (IDataAccess) transfer;
			return access;
		}

		private IDataAccess FindTransaction(string transactionId) {
			// An empty id or an unknown key gives null. Returning from inside try still releases
			// the lock through finally.
			if(!StringUtil.QL(transactionId)) {
				bool lockTaken = false;
				CacheDictionary<string, IDataAccess> transactions = OpenTransactions;
				try {
					System.Threading.Monitor.Enter(transactions, ref lockTaken);
					string key = StringUtil.TB(transactionId);
					if(OpenTransactions.ContainsKey(key)) {
						IDataAccess access = OpenTransactions.P(key);
						return access;
					}
				}
				finally {
					if (lockTaken) {
						System.Threading.Monitor.Exit(transactions);
          }
				}
			}
			IDataAccess none = null;
			return none;
		}

		private ISyncFilter BuildFilter(ITransferEngine engine) {
			ISyncFilter result = filter;
			// A ColumnNameTransformer is needed for a name length limit (K > 0), for unique names
			// (bwh), or for a SyncDialectBase engine.
			if(Options.K > 0 || Options.bwh || (engine is SyncDialectBase)) {
				ColumnNameTransformer transformer = new ColumnNameTransformer();
				if (Options.K > 0 || Options.bwh) {
					transformer.SetMaxLength(Options.K);
					transformer.SetMakeUnique(Options.bwh);
        }
				if (engine is SyncDialectBase) {
					string pattern = null;
					// Reads the identifier pattern from the engine itself. A failure is logged at
					// level 3 and ignored, so the transformer then runs without a pattern.
					string query = "SELECT [VALUE] FROM [SYS_SQLINFO] WHERE [NAME] = 'IDENTIFIER_PATTERN'";
					SQLQuery sqlQuery = new SQLQuery(SqlParser.Parse(query), 1, (string) null, (string) null);
					IDataStatement patternStatement = null;
					IResultSet patternResult = null;
					try {
						patternStatement = ((SyncDialectBase) engine).CreateStatement(sqlQuery);
						patternResult = ((SyncDialectBase) engine).ExecuteQuery(patternStatement, null, 0);
						if(patternResult.Next()) {
							pattern = (string) patternResult.GetValue(0, 16);
						}
					}
					catch(Exception ex) {
						if(logger != null) {
							logger.Log(3, "[" + requestContext.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}]", " Unable to get the identifier pattern to normalize the column name, error: {0}", new string[] { StringUtil.LD(ex), "META", "Cache " }, "META", "Cache ");
						}
					}
					finally {
						// Result and statement are closed separately, so a failure closing one
						// still lets the other close.
						try {
							if(patternResult != null) {
								patternResult.Close();
							}
						}
						catch(Exception) {
						}
						try {
							if(patternStatement != null) {
								patternStatement.Close();
							}
						}
						catch(Exception) {
						}
					}
					if (StringUtil.QL(pattern) == false) {
						transformer.SetPattern(pattern);
          }
				}
				ISyncFilter combined;
				// A user filter is chained with the transformer. With no user filter, the
				// transformer alone is used.
				if(result != null) {
					combined = new TransformerChain(result, transformer);
				}
				else {
					combined = transformer;
				}
				result = combined;
			}
			ISyncFilter built = result;
			return built;
		}

		/// <summary>
		/// Builds the one-row summary returned by cache and GET DELETED runs, holding the last key,
		/// the affected row count, the key list and error fields.
		/// </summary>
		private static IResultSet CreateResultSummary(MergeResult mergeResult, DevOpsConnection connection, object lastKey, string keyList) {
			ChangeList row = new ChangeList();
			row.Add(lastKey);
			row.Add(mergeResult.a);
			row.Add(keyList);
			// When the merge recorded an error in V, the error code column gets an empty string
			// and the message is StringUtil.LD of that error. Otherwise both columns are null.
			if(mergeResult.V != null) {
				row.Add("");
				row.Add(StringUtil.LD(mergeResult.V));
			}
			else {
				row.Add(null);
				row.Add(null);
			}
			// The five column definitions must stay in the same order as the values added to the
			// row above.
			ColumnInfo[] columns = new ColumnInfo[5];
			int index = 0;
			columns[index++] = CreateColumn("LAST_RECORD_MAX_TIME", 6, 0);
			columns[index++] = CreateColumn("AFFECTED_ROWS", 11, 0);
			columns[index++] = CreateColumn("LAST_PRIMARY_KEY", 16, 2000);
			columns[index++] = CreateColumn("LAST_ERROR_CODE", 16, 50);
			columns[index++] = CreateColumn("LAST_ERROR_MESSAGE", 16, 2000);
			ValueList<ChangeList> rows = new ValueList<ChangeList>();
			rows.Add(row);
			MetaResultSet metaResult = new MetaResultSet((DataConnection) connection, columns, rows);
			// The affected count from the merge is also passed to the result set through n.
			metaResult.n(mergeResult.a);
			metaResult.d();
			IResultSet summary = metaResult;
			return summary;
		}

		private static MetaInfo CreateColumn(string name, int dataType, int length) {
			// Every summary column uses these same arguments; only the name, type code and length
			// differ.
			MetaInfo column = new MetaInfo(-1, "", "", "", "", name, name, dataType, 0, length, 0, 0, false, false, false, true, true, false, false, (SqlExpression) null, (SqlExpression) null, null);
			return column;
		}

		private static CacheDictionary<string, string> ToOptionMap(SqlCollection<SqlCacheOption> cacheOptions) {
			// Returns null when there are no options. Otherwise option names are lowercased and
			// values are evaluated to strings.
			if(cacheOptions != null && cacheOptions.Size() > 0) {
				CacheDictionary<string, string> map = new CacheDictionary<string, string>();
				SqlCollectionEnum<SqlCacheOption> enumerator = cacheOptions.GetEnumerator();
				try {
					while(enumerator.MoveNext()) {
						SqlCacheOption option = enumerator.Current;
						map.c(option.GetOpName().ToLower(), option.GetOpValue().Evaluate().GetValueAsString(""));
					}
				}
				finally {
					if(enumerator != null) {
						((IDisposable) enumerator).Dispose();
					}
				}
				CacheDictionary<string, string> result = map;
				return result;
			}
			CacheDictionary<string, string> none = null;
			return none;
		}
		
    /// <summary>
    /// Shared by all instances and threads. Every access in this class locks on the dictionary
    /// itself.
    /// </summary>
    public static CacheDictionary<string, IDataAccess> OpenTransactions = new CacheDictionary<string, IDataAccess>();
    private IDataAccess dataAccess;
    /// <summary>
    /// When set, ExecuteLiveQuery and the column lookup use this access directly instead of a
    /// nested executor or the request context.
    /// </summary>
    private IDataAccess directAccess;
    /// <summary>
    /// Holds the connection PrepareForExecution opened. Close disconnects it.
    /// </summary>
    private ITransferEngine transfer;
    private ISyncFilter filter;
    private SqlCollection<SqlColumnDefinition> columnDefinitions;
    }
}
