/*
 * Runs CACHE statements against a destination connection: it validates them, binds them to a
 * connection or to a named open transaction, then hands off to transaction control, table rename,
 * row caching or deleted-row capture. LoadSettings is built once from the statement's options by
 * BuildLoadSettings during Initialize, and ValidateCacheStatement, CacheRows and the writers all
 * read it. The static openTransactions map is shared by every instance and always accessed under a
 * lock on itself. CacheRows and GetDeletedRows run a source query, wrap its result in a chain of
 * result sets, pass it to the bulk writer and return a one-row summary.
 */
using System.Threading;

namespace SharePointDataProvider {
internal class CacheProvider : SqlStatementHandler
{
	/// <summary>
	/// Null after ResetSettings; BuildLoadSettings only fills it while it is null, so a reset is
	/// what makes the next Initialize read the new statement's options.
	/// </summary>
	public CacheLoadSettings LoadSettings;

	/// <summary>
	/// Keyed by the trimmed full table name; filled on the first join-free CacheRows call that
	/// needs column filtering, then reused for the life of the instance.
	/// </summary>
	private StringMap<string, ColumnCache> columnCaches;

	/// <summary>
	/// Only the constructor assigns this in the shown code; when true, source queries go through
	/// IBulkProvider and SoftDelete handling changes in CacheRows.
	/// </summary>
	private bool changeDataCapture;

	/// <summary>
	/// Destination connection, set by SetDataAccess or by PrepareTransaction from a named
	/// transaction; when set, it wins over bulkTransfer in GetBulkTransfer and GetDataAccess.
	/// </summary>
	private EvdeFen.Sql.IDataAccess cacheAccess;

	/// <summary>
	/// Static, so one transaction opened by any instance can be found by later statements on any
	/// other instance; keys are upper-cased ids.
	/// </summary>
	public static StringMap<string, EvdeFen.Sql.IDataAccess> openTransactions = new StringMap<string, EvdeFen.Sql.IDataAccess>();

	/// <summary>
	/// When null, ExecuteSourceQuery builds a query handler instead of creating a statement
	/// directly on this connection.
	/// </summary>
	private EvdeFen.Sql.IDataAccess sourceAccess;

	/// <summary>
	/// Connection opened by PrepareTransaction only when there is no transaction id and no
	/// cacheAccess; ReleaseBulkTransfer clears it.
	/// </summary>
	private IBulkTransfer bulkTransfer;

	private ICacheQuery cacheQuery;

	/// <summary>
	/// A non-empty collection alone forces the ColumnFilterResultSet wrap in CacheRows.
	/// </summary>
	private EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumnDefinition> cacheColumns;

	public CacheProvider()
		: this(true)
	{
	}

	public CacheProvider(bool enabled)
	{
		columnCaches = new StringMap<string, ColumnCache>();
		changeDataCapture = false;

		// When bfi is true, ValidateCacheStatement rejects the statement unless base.t reports
		// ProviderFeature.h.
		bfi = enabled;
	}

	public void SetDataAccess(EvdeFen.Sql.IDataAccess dataAccess)
	{
		cacheAccess = dataAccess;
	}

	public void SetCacheQuery(ICacheQuery parser)
	{
		cacheQuery = parser;
	}

	public void SetCacheColumns(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumnDefinition> columnDefinitions)
	{
		cacheColumns = columnDefinitions;
	}

	public override void ResetSettings(EvdeFen.Sql.SqlParser parser)
	{
		base.ResetSettings(parser);
		LoadSettings = null;
	}

	public override void Initialize()
	{
		base.Initialize();
		// The base setup runs first; BuildLoadSettings then reads base.t and base.o and does
		// nothing if base.t is null.
		BuildLoadSettings();
	}

	public override void ReleaseBulkTransfer()
	{
		// Only disconnects when the transfer is also an IDataAccess, but the field is cleared in
		// every case so the next PrepareTransaction opens a fresh connection.
		if (bulkTransfer is EvdeFen.Sql.IDataAccess)
		{
			((EvdeFen.Sql.IDataAccess)bulkTransfer).Disconnect();
		}
		bulkTransfer = null;
		base.ReleaseBulkTransfer();
	}

	protected internal override void ValidateCacheStatement()
	{
		base.ValidateCacheStatement();
		// Checks run in order: feature support, a parsed query, then a cache part; each failure
		// throws before the statement-specific rules below.
		if (bfi && !base.t.FP(ProviderFeature.h))
		{
			throw ErrorMessages.B("CacheStatement", "The provider does not allow the \"{0}\" operation.", "CACHE");
		}
		if (base.o == null)
		{
			throw ErrorMessages.B("ExecutionException", "Invalid query [{0}].", "<NULL>");
		}
		if (base.o.GetCache() == null)
		{
			throw ErrorMessages.B("ExecutionException", "Invalid query [{0}].", base.o.GetOriginal());
		}
		EvdeFen.Sql.SqlCacheStatement cache = base.o.GetCache();
		EvdeFen.Sql.SqlStatement cacheStatement = cache.GetCacheStatement();
		// A missing inner statement is allowed only for rename and transaction statements, which
		// carry their data on the cache statement itself.
		if (cacheStatement == null)
		{
			if (!cache.IsRenameStatement() && !cache.IsTransactionStatement())
			{
				throw ErrorMessages.B("ExecutionException", "Invalid query [{0}].", base.o.GetOriginal());
			}
		}
		else if (cacheStatement is EvdeFen.Sql.SqlGetDeletedStatement || (cacheStatement is EvdeFen.Sql.SqlSelectStatement && ((EvdeFen.Sql.SqlSelectStatement)cacheStatement).GetTables().Size() == 1 && !(cacheStatement is EvdeFen.Sql.SqlSelectIntoStatement)))
		{
			// Reached for GET DELETED or a SELECT over exactly one table that is not SELECT INTO;
			// a two-table SELECT skips this and is rejected below unless it is pass-through.
			if (LoadSettings.h < 1)
			{
				throw new System.Exception(ErrorMessages.A("Invalid batch size: [{0}]", LoadSettings.h));
			}
			// R is checked only when n is set, and BuildLoadSettings sets n only when the
			// statement has no transaction id; -1 itself passes, -2 throws.
			if (LoadSettings.n && LoadSettings.R < -1)
			{
				throw new System.Exception(ErrorMessages.A("Invalid transaction size: [{0}]", LoadSettings.R));
			}
		}
		else
		{
			if (!(cache.GetCacheStatement() is EvdeFen.Sql.SqlPassThroughStatement))
			{
				throw ErrorMessages.B("ExecutionException", "Unsupported cache query: {0}", SqlStatementHandler.KU().Build(cacheStatement));
			}
		}
	}

	/// <summary>
	/// Transaction statements skip this; otherwise a missing id opens a private connection unless
	/// one is already held, and a given id must name an open transaction.
	/// </summary>
	protected internal override void PrepareTransaction()
	{
		EvdeFen.Sql.SqlCacheStatement cache = base.o.GetCache();
		string transactionId = cache.GetTransactionId();
		if (!cache.IsTransactionStatement())
		{
			if (StringHelper.IsNullOrEmpty(transactionId))
			{
				if (cacheAccess == null && bulkTransfer == null)
				{
					EvdeFen.Sql.IDataAccess iDataAccess = base.t.Gq(true);
					bulkTransfer = (IBulkTransfer)iDataAccess;
					iDataAccess.Connect();
				}
			}
			else
			{
				// Overwrites cacheAccess with the transaction's connection, so the writes of this
				// statement join that transaction instead of committing on their own.
				cacheAccess = GetTransaction(transactionId);
				if (cacheAccess == null)
				{
					throw ErrorMessages.B("ExecutionException", "The transaction [{0}] does not exist.", transactionId);
				}
			}
		}
	}

	protected internal override EvdeFen.Sql.IResultSet ExecuteCacheStatement()
	{
		// The builder edits the statement in place, so the returned object is the same one base.o
		// holds.
		EvdeFen.Sql.SqlCacheStatement sqlCacheStatement = ModifyCacheStatement(base.o.GetCache());
		EvdeFen.Sql.SqlStatement cacheStatement = sqlCacheStatement.GetCacheStatement();
		string transactionId = sqlCacheStatement.GetTransactionId();
		// Returns null when LoadSettings.bzo already names a file, so the finally below only
		// deletes a file this call created.
		string text = CreateTempFile();
		TraceLogger.h("Execute Cache", base.o.GetOriginal());
		try
		{
			// Transaction verbs are tested first, so a transaction statement never reaches the
			// rename or caching branches even if it carries an inner statement.
			if (sqlCacheStatement.IsOpenTransaction())
			{
				return OpenTransaction(transactionId);
			}
			if (sqlCacheStatement.IsCommitTransaction())
			{
				return CommitTransaction(transactionId);
			}
			if (sqlCacheStatement.IsRollbackTransaction())
			{
				return RollbackTransaction(transactionId);
			}
			if (sqlCacheStatement.IsRenameStatement())
			{
				return RenameTable(sqlCacheStatement.GetTable(), sqlCacheStatement.GetNewTableName());
			}
			if (cacheStatement is EvdeFen.Sql.SqlSelectStatement || sqlCacheStatement.GetCacheStatement() is EvdeFen.Sql.SqlPassThroughStatement)
			{
				return CacheRows();
			}
			if (cacheStatement is EvdeFen.Sql.SqlGetDeletedStatement)
			{
				return GetDeletedRows();
			}
			throw ErrorMessages.B("CacheStatement", "Unsupported cache query: {0}", SqlStatementHandler.KU().Build(sqlCacheStatement.GetCacheStatement()));
		}
		finally
		{
			DeleteTempFile(text);
		}
	}

	protected internal override EvdeFen.Sql.IResultSet ProcessAfterExecute(EvdeFen.Sql.IResultSet iResult)
	{
		// Cache statements only log the count; other statements are passed to CacheWriter.o when
		// base.t.tj() is true, and both paths then run the base step and the result writer.
		long rowsAffected = iResult.GetRowsAffected();
		if (base.o.GetCache() != null)
		{
			base.t.e(MessageFormatter.h("Cache: {0} rows inserted or updated.", rowsAffected), 1, "META", "Cache ");
		}
		else if (base.t.tj())
		{
			CacheWriter.o(base.t, base.o, bfc, rowsAffected, c);
		}
		iResult = base.ProcessAfterExecute(iResult);
		ResultWriter resultWriter = base.t.Wr();
		resultWriter.w(KL(), base.o, iResult);
		return iResult;
	}

	private void BuildLoadSettings()
	{
		// Idempotent: a second call keeps the existing settings, and nothing is built without
		// base.t.
		if (LoadSettings != null || base.t == null)
		{
			return;
		}
		TempTableSpec spec = null;
		try
		{
			spec = TempTableSpec.X(base.t.Wf(), ToOptionMap((base.o.GetCache() != null) ? base.o.GetCache().GetOptions() : null), null);
		}
		catch (System.Exception ex)
		{
			// Only the message survives; the original exception type and inner exception are not
			// kept.
			throw new System.Exception(StringHelper.GetMessage(ex));
		}
		if (StringHelper.IsNullOrEmpty(spec.f))
		{
			// Fallback name used when the options gave none.
			spec.f = "evdefen_c_temp";
		}
		EvdeFen.Sql.SqlCacheStatement cacheStatement = base.o.GetCache();
		// An empty cache statement stands in when there is none, so the flag checks below read its
		// defaults instead of failing on null.
		cacheStatement = ((cacheStatement != null) ? cacheStatement : new EvdeFen.Sql.SqlCacheStatement((EvdeFen.Sql.Dialect)null));
		EvdeFen.Sql.SqlStatement cacheStatement2 = cacheStatement.GetCacheStatement();
		LoadSettings = new CacheLoadSettings();
		// Schema-only gives P=1; otherwise a query or pass-through gives 3, GET DELETED gives 4
		// and anything else 0; a plain cached SELECT ends with P=3.
		if (!cacheStatement.IsSchemaOnly())
		{
			if (cacheStatement2 is EvdeFen.Sql.SqlQueryStatement || cacheStatement2 is EvdeFen.Sql.SqlPassThroughStatement)
			{
				LoadSettings.P = 3;
			}
			else if (cacheStatement2 is EvdeFen.Sql.SqlGetDeletedStatement)
			{
				LoadSettings.P = 4;
			}
			else
			{
				LoadSettings.P = 0;
			}
		}
		else
		{
			LoadSettings.P = 1;
		}
		// G starts at 58 or 0 and bit 1 is added for drop-existing; with spec.d, no keep-schema
		// and drop-existing, G is 58|1 = 59.
		if (!cacheStatement.IsKeepSchema() && spec.d)
		{
			LoadSettings.G = 58;
		}
		else
		{
			LoadSettings.G = 0;
		}
		if (cacheStatement.IsDropExisting() || spec.cae)
		{
			LoadSettings.G |= 1;
		}
		// i is a bit set: 1 for truncate, 2 for spec.k, 4 for spec.n; truncate with spec.n gives
		// 5.
		LoadSettings.i = 0;
		if (cacheStatement.IsTruncate() || spec.can)
		{
			LoadSettings.i |= 1;
		}
		if (spec.k)
		{
			LoadSettings.i |= 2;
		}
		if (spec.n)
		{
			LoadSettings.i |= 4;
		}
		// When both spec.cal and spec.cam are set, cal wins and B is 1.
		if (spec.cal)
		{
			LoadSettings.B = 1;
		}
		else if (spec.cam)
		{
			LoadSettings.B = 2;
		}
		else
		{
			LoadSettings.B = 0;
		}
		LoadSettings.b = false;
		LoadSettings.h = spec.bzy;
		LoadSettings.R = spec.r;
		LoadSettings.W = spec.cad;
		LoadSettings.bzo = null;
		// bzp is the inverse of spec.V, and T is 1 exactly when spec.U is false.
		LoadSettings.bzp = !spec.V;
		LoadSettings.E = spec.g;
		// True with no transaction id, which is what makes ValidateCacheStatement check R.
		LoadSettings.n = StringHelper.IsNullOrEmpty(cacheStatement.GetTransactionId());
		LoadSettings.T = ((!spec.U) ? 1 : 0);
		LoadSettings.K = spec.cap;
		LoadSettings.c = spec.bzz;
		LoadSettings.j = true;
		LoadSettings.bzq = spec.f;
		LoadSettings.d = spec.L;
		LoadSettings.e = spec.cas;
		LoadSettings.D = spec.cat;
		LoadSettings.bzr = spec.cao;
		LoadSettings.M = spec.cau;
		LoadSettings.bzu = spec.S;
	}

	private EvdeFen.Sql.SqlCacheStatement ModifyCacheStatement(EvdeFen.Sql.SqlCacheStatement cacheStatement)
	{
		// The parser wrapper lets the builder change the cache statement in place; nothing else is
		// copied back.
		CacheSettingsBuilder modifier = new CacheSettingsBuilder();
		modifier.u(base.t.kP());
		modifier.y(base.t.kL());
		modifier.w(7);
		EvdeFen.Sql.SqlParser parser = new EvdeFen.Sql.SqlParser(null, cacheStatement, EvdeFen.Sql.StatementType.CACHE);
		modifier.Modify(parser);
		return cacheStatement;
	}

	private EvdeFen.Sql.IResultSet OpenTransaction(string transactionId)
	{
		if (StringHelper.IsNullOrEmpty(transactionId))
		{
			throw ErrorMessages.B("ExecutionException", "Transaction Id was missing.");
		}
		bool lockTaken = false;
		StringMap<string, EvdeFen.Sql.IDataAccess> obj;
		// The duplicate check, connect, begin and insert all happen under one lock, so two
		// concurrent opens of the same id cannot both succeed.
		Monitor.Enter(obj = openTransactions, ref lockTaken);
		try
		{
			// Transaction ids are keyed through StringHelper.ToUpper, so open, commit, rollback and
			// lookup must all use the same key form or a transaction could not be found again.
			string ptrKey = StringHelper.ToUpper(transactionId);
			if (openTransactions.ContainsKey(ptrKey))
			{
				throw ErrorMessages.B("ExecutionException", "Transaction [{0}] is already open.", new object[1] { transactionId });
			}
			// If Connect or BeginTransaction throws, the map is left unchanged because the entry
			// is only added afterwards.
			EvdeFen.Sql.IDataAccess iDataAccess = base.t.Gq(true);
			iDataAccess.Connect();
			iDataAccess.BeginTransaction();
			openTransactions.N(ptrKey, iDataAccess);
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(obj);
			}
		}
		// Logging runs after the lock is released, and the empty result carries zero rows
		// affected.
		if (P != null)
		{
			P.Log(3, "[" + base.t.tt() + "|Q-Id]\t[SQL |Transc] ", "The transaction '" + transactionId + "' is opened.", "SQL ", "Transc");
		}
		return new ResultSetBuilder(base.t, null).w(0).w();
	}

	/// <summary>
	/// Commit, disconnect, then remove; if CommitTransaction throws, the entry stays in the map
	/// under its id.
	/// </summary>
	private EvdeFen.Sql.IResultSet CommitTransaction(string transactionId)
	{
		if (StringHelper.IsNullOrEmpty(transactionId))
		{
			throw ErrorMessages.B("ExecutionException", "Transaction Id was missing.");
		}
		bool lockTaken = false;
		StringMap<string, EvdeFen.Sql.IDataAccess> obj;
		Monitor.Enter(obj = openTransactions, ref lockTaken);
		try
		{
			string text = StringHelper.ToUpper(transactionId);
			EvdeFen.Sql.IDataAccess iDataAccess;
			if (openTransactions.ContainsKey(text))
			{
				iDataAccess = openTransactions.l(text);
			}
			else
			{
				throw ErrorMessages.B("ExecutionException", "The transaction [{0}] does not exist.", transactionId);
			}
			iDataAccess.CommitTransaction();
			iDataAccess.Disconnect();
			openTransactions.u(text);
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(obj);
			}
		}
		if (P != null)
		{
			P.Log(3, "[" + base.t.tt() + "|Q-Id]\t[SQL |Transc] ", "The transaction '" + transactionId + "' is committed.", "SQL ", "Transc");
		}
		return new ResultSetBuilder(base.t, null).w(0).w();
	}

	/// <summary>
	/// Mirrors CommitTransaction with RollbackTransaction, including the upper-cased lookup and
	/// removal only after disconnect.
	/// </summary>
	private EvdeFen.Sql.IResultSet RollbackTransaction(string transactionId)
	{
		if (StringHelper.IsNullOrEmpty(transactionId))
		{
			throw ErrorMessages.B("ExecutionException", "Transaction Id was missing.");
		}
		bool lockTaken = false;
		StringMap<string, EvdeFen.Sql.IDataAccess> obj;
		Monitor.Enter(obj = openTransactions, ref lockTaken);
		try
		{
			string text = StringHelper.ToUpper(transactionId);
			EvdeFen.Sql.IDataAccess iDataAccess;
			if (openTransactions.ContainsKey(text))
			{
				iDataAccess = openTransactions.l(text);
			}
			else
			{
				throw ErrorMessages.B("ExecutionException", "The transaction [{0}] does not exist.", transactionId);
			}
			iDataAccess.RollbackTransaction();
			iDataAccess.Disconnect();
			openTransactions.u(text);
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(obj);
			}
		}
		if (P != null)
		{
			P.Log(3, "[" + base.t.tt() + "|Q-Id]\t[SQL |Transc] ", "The transaction '" + transactionId + "' is rollbacked.", "SQL ", "Transc");
		}
		return new ResultSetBuilder(base.t, null).w(0).w();
	}

	private EvdeFen.Sql.IResultSet RenameTable(EvdeFen.Sql.SqlTable table, string newTableName)
	{
		// Rejects a null table, an empty original name or an empty new name before any SQL is
		// built.
		if (table == null || StringHelper.IsNullOrEmpty(table.GetName()) || StringHelper.IsNullOrEmpty(newTableName))
		{
			throw new System.Exception("Cannot rename table without original name and new name");
		}
		EvdeFen.Sql.AlterTableAction alterTableAction = new EvdeFen.Sql.ReNameTableAction(new EvdeFen.Sql.SqlTable(newTableName));
		EvdeFen.Sql.SqlAlterTableStatement sqlAlterTableStatement = new EvdeFen.Sql.SqlAlterTableStatement((EvdeFen.Sql.Dialect)null);
		sqlAlterTableStatement.SetAlterTableAction(alterTableAction);
		sqlAlterTableStatement.SetTable(table);
		EvdeFen.Sql.SqlBuilder sqlBuilder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
		sqlBuilder.SetStatement(sqlAlterTableStatement);
		// The ALTER TABLE text is built and then parsed again, so it runs as an ordinary query on
		// the destination connection from GetDataAccess.
		EvdeFen.Sql.SQLQuery query = new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(sqlBuilder.Build()), 1, null, null);
		if (P != null)
		{
			P.Log(4, "[" + base.t.tt() + "|Q-Id]\t[EXEC|Orignl] ", "Executing SQL: '" + query.GetQuery().GetOriginal() + "'.", "EXEC", "Orignl");
		}
		try
		{
			// bfb keeps the created statement after this method returns.
			bfb = GetDataAccess().CreateStatement(query);
			EvdeFen.Sql.IResultSet result = GetDataAccess().ExecuteQuery(bfb, new EvdeFen.Sql.QueryParameterCollection(), 0);
			if (P != null)
			{
				P.Log(3, "[" + base.t.tt() + "|Q-Id]\t[EXEC|Orignl] ", "Executed SQL: '" + query.GetQuery().GetOriginal() + "'.", "EXEC", "Orignl");
			}
			return result;
		}
		catch (System.Exception ex)
		{
			if (P != null)
			{
				P.Log(1, "[" + base.t.tt() + "|Q-Id]\t[SQL |Transc] ", "Error: " + StringHelper.GetMessage(ex), "SQL ", "Transc");
			}
			throw;
		}
	}

	/// <summary>
	/// Without sourceAccess, raw SQL (usingParser) goes through a PassThroughQuery with an unparsed
	/// parser, and built SQL through QueryFactory; with sourceAccess, a statement is created
	/// directly on that connection.
	/// </summary>
	private EvdeFen.Sql.IResultSet ExecuteSourceQuery(string query, EvdeFen.Sql.QueryParameterCollection parameters, int parameterMode, bool usingParser)
	{
		if (sourceAccess == null)
		{
			if (usingParser)
			{
				SqlStatementHandler handler = new PassThroughQuery();
				handler.B(base.t);
				handler.ResetSettings(new EvdeFen.Sql.SqlParser(query, null, EvdeFen.Sql.StatementType.UNPARSED));
				handler.h(1);
				handler.Initialize();
				handler.R(Q());
				handler.E(parameterMode);
				return handler.WT(parameters);
			}
			SqlStatementHandler handler2 = new QueryFactory().ne(base.t, 1, query);
			if (handler2 is IQueryModifier)
			{
				((IQueryModifier)handler2).d(1);
			}
			handler2.R(Q());
			handler2.E(parameterMode);
			return handler2.WT(parameters);
		}
		if (usingParser)
		{
			bfb = sourceAccess.CreateStatement(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(query, null, EvdeFen.Sql.StatementType.UNPARSED), 1));
		}
		else
		{
			bfb = sourceAccess.CreateStatement(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(query), 1));
		}
		bfb.SetTimeout(Q());
		// On the change-capture path the statement goes to IBulkProvider and parameterMode is not
		// used.
		if (changeDataCapture && sourceAccess is IBulkProvider)
		{
			return ((IBulkProvider)sourceAccess).nV().ni(bfb, parameters);
		}
		return sourceAccess.ExecuteQuery(bfb, parameters, parameterMode);
	}

	private EvdeFen.Sql.IResultSet CacheRows()
	{
		long time = TimeSource.y();
		IBulkTransfer writer = GetBulkTransfer();
		EvdeFen.Sql.SqlCacheStatement cache = base.o.GetCache();
		string text = null;
		// Starts from bfc and switches to 2 only for query statements below.
		int autoCommitFactor = bfc;
		ColumnCache columnCache = null;
		bool usingParser = false;
		bool filterColumns = LoadSettings.u(1);
		EvdeFen.Sql.SqlStatement cacheStatement = cache.GetCacheStatement();
		bool hasJoins = false;
		if (cacheStatement is EvdeFen.Sql.SqlQueryStatement)
		{
			// For a query statement BuildLoadSettings gives P=3, or 1 when schema-only, so this
			// applies to schema-only loads or settings set from outside.
			if (LoadSettings.P <= 1)
			{
				autoCommitFactor = 2;
			}
			// A query counts as joined when it has any join entries or its table has a nested
			// join; joined queries never use the per-table column cache.
			if (((EvdeFen.Sql.SqlQueryStatement)cacheStatement).GetJoins() != null && ((EvdeFen.Sql.SqlQueryStatement)cacheStatement).GetJoins().Size() > 0 || cacheStatement.GetTable().GetNestedJoin() != null)
			{
				hasJoins = true;
			}
			if (filterColumns && !hasJoins)
			{
				EvdeFen.Sql.SqlTable table = cacheStatement.GetTable();
				string key = StringHelper.TrimOrEmpty(table.GetFullName());
				// Columns are looked up once per table key, from sourceAccess when it is set and
				// from base.t otherwise.
				if (!columnCaches.ContainsKey(key))
				{
					if (sourceAccess == null)
					{
						columnCaches.N(key, new ColumnCache(base.t.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName())));
					}
					else
					{
						columnCaches.N(key, new ColumnCache(sourceAccess.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName())));
					}
				}
				columnCache = columnCaches.l(key);
			}
			EvdeFen.Sql.SqlBuilder sqlBuilder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
			sqlBuilder.SetBuildOptions(base.t.tQ());
			sqlBuilder.SetStatement(cacheStatement);
			text = sqlBuilder.Build();
		}
		else
		{
			// Anything that is not a query statement is treated as pass-through: its raw text is
			// sent and usingParser is set.
			EvdeFen.Sql.SqlPassThroughStatement sqlPassThroughStatement = (EvdeFen.Sql.SqlPassThroughStatement)cacheStatement;
			text = sqlPassThroughStatement.GetSqlText();
			usingParser = true;
		}
		EvdeFen.Sql.IResultSet iResultSet = ExecuteSourceQuery(text, base.b, autoCommitFactor, usingParser);
		long time2 = TimeSource.y();
		if (P != null)
		{
			P.Log(2, "[" + base.t.tt() + "|Q-Id]\t[SQL |Cache ] ", "Retrieving the live ResultSet is finished. Elapsed time: " + (time2 - time) + "ms", "SQL ", "Cache ");
		}
		// Wrappers stack in order: column filter, data filter, soft delete, row limit, then
		// CacheResultSet, each reading from the one before it.
		if (filterColumns || LoadSettings.K > 0 || (cacheColumns != null && cacheColumns.Size() > 0))
		{
			ColumnCache filterCache = columnCache;
			// With both k and bzv set the filter runs without the per-table column cache.
			if (LoadSettings.k && LoadSettings.bzv)
			{
				filterCache = null;
			}
			iResultSet = new ColumnFilterResultSet(iResultSet, filterCache, cacheColumns, LoadSettings, hasJoins);
		}
		ICacheQuery dataFilter = CreateCacheQuery(writer);
		if (dataFilter != null)
		{
			EvdeFen.Sql.SqlParser filterParser = new EvdeFen.Sql.SqlParser(text, cacheStatement, EvdeFen.Sql.StatementType.SELECT);
			iResultSet = new ResultSetTransform(dataFilter, filterParser, iResultSet);
		}
		// M is compared to SoftDelete without regard to case.
		if (StringHelper.EqualsIgnoreCase(LoadSettings.M, "SoftDelete"))
		{
			if (changeDataCapture)
			{
				if (LoadSettings.k && LoadSettings.bzv)
				{
					iResultSet = new SoftDeleteResultSet(iResultSet);
				}
				if (P != null)
				{
					P.Log(2, "[" + base.t.tt() + "|Q-Id]\t[SQL |Cache ] ", "Change data capture is always employing the soft_delete mechanism whatever the ReplicateOption is set to", "SQL ", "Cache ");
				}
			}
			else
			{
				// Without change capture, SoftDelete wraps the rows in ChangeCaptureResultSet;
				// with it, SoftDeleteResultSet is used only when k and bzv are both set.
				iResultSet = new ChangeCaptureResultSet(iResultSet);
			}
		}
		long time3 = TimeSource.y();
		if (P != null)
		{
			P.Log(2, "[" + base.t.tt() + "|Q-Id]\t[SQL |Cache ] ", "Transforming ResultSet is finished. Elapsed time: " + (time3 - time2) + "ms", "SQL ", "Cache ");
		}
		try
		{
			// A positive base.t.bbu caps the rows; zero or less means no cap.
			if (base.t.bbu > 0)
			{
				iResultSet = new RowLimitResultSet(iResultSet, base.t.bbu);
			}
			iResultSet = new CacheResultSet(iResultSet, LoadSettings, changeDataCapture);
			// The writer consumes the whole wrapped result set; u() on the CacheResultSet then
			// supplies the first column of the summary row.
			CacheMetaInfo metaInfo = writer.o(iResultSet, cache.GetTable(), LoadSettings);
			return CreateResult(metaInfo, base.t, ((CacheResultSet)iResultSet).u());
		}
		catch (System.Exception ex)
		{
			if (P != null)
			{
				P.Log(0, "[" + base.t.tt() + "|Q-Id]\t[META|Cache ] ", "Cache failed: " + StringHelper.GetMessage(ex), "META", "Cache ");
			}
			throw;
		}
		finally
		{
			// Close errors are swallowed so they cannot replace the returned result or the
			// exception being rethrown.
			try
			{
				if (iResultSet != null)
				{
					iResultSet.Close();
				}
			}
			catch (System.Exception)
			{
			}
			long time4 = TimeSource.y();
			if (P != null)
			{
				P.Log(2, "[" + base.t.tt() + "|Q-Id]\t[SQL |Cache ] ", "Caching is finished. Elapsed time: " + (time4 - time) + "ms", "SQL ", "Cache ");
			}
		}
	}

	public EvdeFen.Sql.IResultSet GetDeletedRows()
	{
		EvdeFen.Sql.SqlCacheStatement cache = base.o.GetCache();
		EvdeFen.Sql.ColumnInfo[] origin_columns;
		// A failing column lookup is treated the same as a missing destination table.
		try
		{
			EvdeFen.Sql.SqlTable table = cache.GetTable();
			origin_columns = GetDataAccess().GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
		}
		catch (System.Exception)
		{
			origin_columns = null;
		}
		if (origin_columns == null || origin_columns.Length == 0)
		{
			if (P != null)
			{
				P.Log(2, "[" + base.t.tt() + "|Q-Id]\t[META|Cache ] ", "Skipping GetDeleted: The Destination table does not exist.", "META", "Cache ");
			}
			// Returns an empty summary without running the source query when the destination table
			// has no columns.
			return CreateResult(new CacheMetaInfo(), base.t, null);
		}
		IBulkTransfer writer = GetBulkTransfer();
		EvdeFen.Sql.SqlGetDeletedStatement sqlGetDeletedStatement = (EvdeFen.Sql.SqlGetDeletedStatement)cache.GetCacheStatement();
		EvdeFen.Sql.SqlBuilder sqlBuilder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
		sqlBuilder.SetBuildOptions(base.t.tQ());
		sqlBuilder.SetStatement(sqlGetDeletedStatement);
		string query = sqlBuilder.Build();
		// Uses bfc as the parameter mode directly, unlike CacheRows, which can switch it to 2.
		EvdeFen.Sql.IResultSet iResultSet = ExecuteSourceQuery(query, base.b, bfc, false);
		try
		{
			iResultSet = new CacheResultSet(iResultSet, LoadSettings, changeDataCapture);
			CacheMetaInfo metaInfo = writer.o(iResultSet, cache.GetTable(), LoadSettings);
			return CreateResult(metaInfo, base.t, ((CacheResultSet)iResultSet).u());
		}
		catch (System.Exception ex)
		{
			if (P != null)
			{
				P.Log(0, "[" + base.t.tt() + "|Q-Id]\t[META|Cache ] ", "Delete from Cache failed: " + StringHelper.GetMessage(ex), "META", "Cache ");
			}
			throw;
		}
		finally
		{
			try
			{
				if (iResultSet != null)
				{
					iResultSet.Close();
				}
			}
			catch (System.Exception)
			{
			}
		}
	}

	private string CreateTempFile()
	{
		if (!StringHelper.IsNullOrEmpty(LoadSettings.bzo))
		{
			return null;
		}
		// The name comes from TempTableHelper.l with DateValue.j(), and storing it in bzo makes
		// later calls on the same settings return null.
		string text = TempTableHelper.l(this, DateValue.j());
		TempTableHelper.F(text, true);
		LoadSettings.bzo = text;
		return text;
	}

	private void DeleteTempFile(string filePath)
	{
		if (!StringHelper.IsNullOrEmpty(filePath))
		{
			TempTableHelper.j(filePath);
		}
	}

	private IBulkTransfer GetBulkTransfer()
	{
		// A set cacheAccess always wins and must be an IBulkTransfer; only otherwise is the
		// connection from PrepareTransaction used.
		if (cacheAccess != null)
		{
			if (cacheAccess is IBulkTransfer)
			{
				return (IBulkTransfer)cacheAccess;
			}
			throw new System.Exception("Unable to cast the DataContext to IBulkTransfer");
		}
		if (bulkTransfer == null)
		{
			throw new System.Exception("Unable to cast the DataContext to IBulkTransfer");
		}
		return bulkTransfer;
	}

	private EvdeFen.Sql.IDataAccess GetDataAccess()
	{
		if (cacheAccess != null)
		{
			return cacheAccess;
		}
		// Same precedence as GetBulkTransfer; a null bulkTransfer also fails this type test and
		// throws.
		if (!(bulkTransfer is EvdeFen.Sql.IDataAccess))
		{
			throw new System.Exception("Unable to cast the Transfer to IDataAccess");
		}
		return (EvdeFen.Sql.IDataAccess)bulkTransfer;
	}

	private EvdeFen.Sql.IDataAccess GetTransaction(string transactionId)
	{
		// Returns null for an empty id or an unknown one; PrepareTransaction turns that null into
		// an error.
		if (!StringHelper.IsNullOrEmpty(transactionId))
		{
			string ptrKey = StringHelper.ToUpper(transactionId);
			bool lockTaken = false;
			StringMap<string, EvdeFen.Sql.IDataAccess> obj;
			Monitor.Enter(obj = openTransactions, ref lockTaken);
			try
			{
				if (openTransactions.ContainsKey(ptrKey))
				{
					return openTransactions.l(ptrKey);
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(obj);
				}
			}
		}
		return null;
	}

	private ICacheQuery CreateCacheQuery(IBulkTransfer bulk)
	{
		ICacheQuery query1 = cacheQuery;
		// A normalizer is built when E is positive, bzp is set or the writer can run statements;
		// otherwise cacheQuery is returned unchanged and may be null.
		if (LoadSettings.E > 0 || LoadSettings.bzp || bulk is IStatementExecutor)
		{
			ColumnNameNormalizer normalizer = new ColumnNameNormalizer();
			if (LoadSettings.E > 0 || LoadSettings.bzp)
			{
				normalizer.Wi(LoadSettings.E);
				normalizer.WY(LoadSettings.bzp);
			}
			if (bulk is IStatementExecutor)
			{
				string identifierPattern = null;
				// Asks the destination for its identifier pattern; if the query fails or returns
				// no row, the normalizer keeps its defaults.
				string query = "SELECT [VALUE] FROM [SYS_SQLINFO] WHERE [NAME] = 'IDENTIFIER_PATTERN'";
				EvdeFen.Sql.SQLQuery query2 = new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(query), 1, null, null);
				EvdeFen.Sql.IDataStatement dataStatement = null;
				EvdeFen.Sql.IResultSet iResultSet = null;
				try
				{
					dataStatement = ((IStatementExecutor)bulk).CreateStatement(query2);
					iResultSet = ((IStatementExecutor)bulk).ExecuteQuery(dataStatement, null, 0);
					if (iResultSet.Next())
					{
						identifierPattern = (string)iResultSet.GetValue(0, 16);
					}
				}
				catch (System.Exception ex)
				{
					if (P != null)
					{
						P.Log(3, "[" + base.t.tt() + "|Q-Id]\t[{1}|{2}]", " Unable to get the identifier pattern to normalize the column name, error: {0}", new string[] { StringHelper.GetMessage(ex), "META", "Cache " }, "META", "Cache ");
					}
				}
				finally
				{
					try
					{
						if (iResultSet != null)
						{
							iResultSet.Close();
						}
					}
					catch (System.Exception)
					{
					}
					try
					{
						if (dataStatement != null)
						{
							dataStatement.Close();
						}
					}
					catch (System.Exception)
					{
					}
				}
				if (!StringHelper.IsNullOrEmpty(identifierPattern))
				{
					normalizer.Wq(identifierPattern);
				}
			}
			// An existing cacheQuery runs together with the normalizer through
			// CompositeNormalizer; otherwise the normalizer alone is returned.
			if (query1 != null)
			{
				CompositeNormalizer composite = new CompositeNormalizer(query1, normalizer);
				query1 = composite;
			}
			else
			{
				query1 = normalizer;
			}
		}
		return query1;
	}

	private static EvdeFen.Sql.IResultSet CreateResult(CacheMetaInfo rowCounter, ConnectionInfo provider, object cacheVersion)
	{
		ValueList row = new ValueList();
		// Row values follow the column order below: cache version, row count, error code, error
		// message.
		row.Add(cacheVersion);
		row.Add(rowCounter.g);
		// With an error, the code column holds an empty string and the message column holds the
		// error text; without one, both are null.
		if (rowCounter.I != null)
		{
			row.Add("");
			row.Add(StringHelper.GetMessage(rowCounter.I));
		}
		else
		{
			row.Add(null);
			row.Add(null);
		}
		// Four columns, filled in the same order as the row values added above.
		EvdeFen.Sql.ColumnInfo[] origin_columns = new EvdeFen.Sql.ColumnInfo[4];
		int num = 0;
		origin_columns[num++] = CreateColumn("LAST_RECORD_MAX_TIME", 6, 0);
		origin_columns[num++] = CreateColumn("AFFECTED_ROWS", 11, 0);
		origin_columns[num++] = CreateColumn("LAST_ERROR_CODE", 16, 50);
		origin_columns[num++] = CreateColumn("LAST_ERROR_MESSAGE", 16, 2000);
		RowList<ValueList> rows = new RowList<ValueList>();
		rows.Add(row);
		MetaResultSet result = new MetaResultSet(provider, origin_columns, rows);
		result.d(rowCounter.g);
		result.w();
		return result;
	}

	private static EvdeFen.Sql.MetaInfo CreateColumn(string name, int type, int size)
	{
		EvdeFen.Sql.MetaInfo result = new EvdeFen.Sql.MetaInfo(-1, "", "", "", "", name, name, type, 0, size, 0, 0, false, false, false, true, true, false, false, null, null, null);
		return result;
	}

	private static StringMap<string, string> ToOptionMap(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlCacheOption> options)
	{
		// Returns null for a null or empty option list instead of an empty map.
		if (options == null || options.Size() <= 0)
		{
			return null;
		}
		StringMap<string, string> optionMap = new StringMap<string, string>();
		EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlCacheOption> enumerator = options.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				EvdeFen.Sql.SqlCacheOption sqlCacheOption = enumerator.Current;
				// Option names are lower-cased, so lookups on this map must use lower-case keys.
				optionMap.N(sqlCacheOption.GetOpName().ToLower(), sqlCacheOption.GetOpValue().Evaluate().GetValueAsString(""));
			}
		}
		finally
		{
			if (enumerator != null)
			{
				((System.IDisposable)enumerator).Dispose();
			}
		}
		return optionMap;
	}
}
}
