/*
 * Wraps an inner IDataAccess and forwards each data, metadata, transaction and connection call to
 * it. Most forwarding methods first call s with an AccessLevel value (Connect calls w instead).
 * When the inner call throws a DataAccessException that ExceptionHelper.HasCause links to a
 * TransientException, and fb() returns nonzero, fo() runs and the same method is called again with
 * the same arguments. When inner is null, methods return fixed defaults (true, -1, empty arrays or
 * null) instead of throwing. ExecuteQuery registers the proxy through AddNextPageWatcher on each
 * non-null result set, and the relational calls are forwarded only when inner also implements
 * IRelationalDataAccess.
 */
using EvdeFen.Sql;
namespace SharePointDataProvider
{
	internal sealed class DataAccessProxy : DataAccessBase, IDataAccess, INextPageWatcher, IRelationalDataAccess
	{
		/// <summary>
		/// Target of every forwarded call; may be null, and each method checks it before use rather
		/// than throwing.
		/// </summary>
		private IDataAccess inner;
		/// <summary>
		/// The connection goes to DataAccessBase; innerAccess is stored unchanged, with no null
		/// check.
		/// </summary>
		public DataAccessProxy(IDataConnection connection, IDataAccess innerAccess) : base(connection)
		{
			this.inner = innerAccess;
		}
		/// <summary>
		/// Returns true when inner is null, so a proxy with nothing behind it reports auto-commit
		/// as on.
		/// </summary>
		public bool GetAutoCommit()
		{
			this.s(AccessLevel.f);
			bool result;
			try
			{
				if (this.inner != null)
				{
					result = this.inner.GetAutoCommit();
					return result;
				}
			}
			catch (DataAccessException ex)
			{
				// Retry rule shared by most methods: the retry is a recursive call, so it passes
				// through s again and repeats for as long as each attempt fails transiently and
				// fb() stays nonzero. Example: inner throws a transient failure and fb() returns
				// 1, so fo() runs and the second call's value is returned; if fb() returns 0, the
				// first exception propagates.
				if (ExceptionHelper.HasCause(ex, typeof(TransientException)) && this.fb() != 0)
				{
					this.fo();
					result = this.GetAutoCommit();
					return result;
				}
				// A bare throw rethrows the original exception with its stack trace; non-transient
				// failures are never retried.
				throw;
			}
			result = true;
			return result;
		}
		public void SetAutoCommit(bool autoCommit)
		{
			this.s(AccessLevel.f);
			try
			{
				if (this.inner != null)
				{
					this.inner.SetAutoCommit(autoCommit);
				}
			}
			catch (DataAccessException ex)
			{
				// In the void methods the retry result is simply the outcome of the recursive
				// call; if that call fails without qualifying for retry, its exception escapes
				// from inside this catch block.
				if (ExceptionHelper.HasCause(ex, typeof(TransientException)) && this.fb() != 0)
				{
					this.fo();
					this.SetAutoCommit(autoCommit);
				}
				else
				{
					throw;
				}
			}
		}
		/// <summary>
		/// Transaction calls use the same retry, so a transient failure leads to a second
		/// inner.BeginTransaction call after fo().
		/// </summary>
		public void BeginTransaction()
		{
			this.s(AccessLevel.f);
			try
			{
				if (this.inner != null)
				{
					this.inner.BeginTransaction();
				}
			}
			catch (DataAccessException ex)
			{
				if (ExceptionHelper.HasCause(ex, typeof(TransientException)) && this.fb() != 0)
				{
					this.fo();
					this.BeginTransaction();
				}
				else
				{
					throw;
				}
			}
		}
		public void CommitTransaction()
		{
			this.s(AccessLevel.f);
			try
			{
				if (this.inner != null)
				{
					this.inner.CommitTransaction();
				}
			}
			catch (DataAccessException ex)
			{
				if (ExceptionHelper.HasCause(ex, typeof(TransientException)) && this.fb() != 0)
				{
					this.fo();
					this.CommitTransaction();
				}
				else
				{
					throw;
				}
			}
		}
		public void RollbackTransaction()
		{
			this.s(AccessLevel.f);
			try
			{
				if (this.inner != null)
				{
					this.inner.RollbackTransaction();
				}
			}
			catch (DataAccessException ex)
			{
				if (ExceptionHelper.HasCause(ex, typeof(TransientException)) && this.fb() != 0)
				{
					this.fo();
					this.RollbackTransaction();
				}
				else
				{
					throw;
				}
			}
		}
		/// <summary>
		/// Exposes inner without any s call, so callers can walk down a chain of wrapped
		/// IDataAccess objects.
		/// </summary>
		public IDataAccess GetNext()
		{
			IDataAccess result = this.inner;
			return result;
		}
		public int GetIsolationLevel()
		{
			this.s(AccessLevel.f);
			int result;
			try
			{
				if (this.inner != null)
				{
					result = this.inner.GetIsolationLevel();
					return result;
				}
			}
			catch (DataAccessException ex)
			{
				if (ExceptionHelper.HasCause(ex, typeof(TransientException)) && this.fb() != 0)
				{
					this.fo();
					result = this.GetIsolationLevel();
					return result;
				}
				throw;
			}
			// -1 is returned only when inner is null; any value from inner is passed through
			// unchanged.
			result = -1;
			return result;
		}
		public void SetIsolationLevel(int level)
		{
			this.s(AccessLevel.f);
			try
			{
				if (this.inner != null)
				{
					this.inner.SetIsolationLevel(level);
				}
			}
			catch (DataAccessException ex)
			{
				if (ExceptionHelper.HasCause(ex, typeof(TransientException)) && this.fb() != 0)
				{
					this.fo();
					this.SetIsolationLevel(level);
				}
				else
				{
					throw;
				}
			}
		}
		/// <summary>
		/// Forwarded directly: no s call and no retry, so a transient failure during cancellation
		/// reaches the caller.
		/// </summary>
		public void CancelQuery(IDataStatement statement)
		{
			if (this.inner != null)
			{
				this.inner.CancelQuery(statement);
			}
		}
		public void Reset()
		{
		}
		public CatalogInfo[] GetCatalogs()
		{
			this.s(AccessLevel.f);
			CatalogInfo[] result;
			try
			{
				if (this.inner != null)
				{
					result = this.inner.GetCatalogs();
					return result;
				}
			}
			catch (DataAccessException ex)
			{
				if (ExceptionHelper.HasCause(ex, typeof(TransientException)) && this.fb() != 0)
				{
					this.fo();
					result = this.GetCatalogs();
					return result;
				}
				throw;
			}
			// An empty array, not null, is returned when inner is null, so callers can iterate the
			// result without a null check.
			result = new CatalogInfo[0];
			return result;
		}
		public SchemaInfo[] GetSchemas(string catalog)
		{
			this.s(AccessLevel.f);
			SchemaInfo[] result;
			try
			{
				if (this.inner != null)
				{
					result = this.inner.GetSchemas(catalog);
					return result;
				}
			}
			catch (DataAccessException ex)
			{
				if (ExceptionHelper.HasCause(ex, typeof(TransientException)) && this.fb() != 0)
				{
					this.fo();
					result = this.GetSchemas(catalog);
					return result;
				}
				throw;
			}
			result = new SchemaInfo[0];
			return result;
		}
		public TableInfo[] GetTables(string catalog, string schema, string table, string[] tableTypes)
		{
			this.s(AccessLevel.f);
			TableInfo[] result;
			try
			{
				if (this.inner != null)
				{
					result = this.inner.GetTables(catalog, schema, table, tableTypes);
					return result;
				}
			}
			catch (DataAccessException ex)
			{
				if (ExceptionHelper.HasCause(ex, typeof(TransientException)) && this.fb() != 0)
				{
					this.fo();
					result = this.GetTables(catalog, schema, table, tableTypes);
					return result;
				}
				throw;
			}
			result = new TableInfo[0];
			return result;
		}
		public ColumnInfo[] GetColumns(string catalog, string schema, string table)
		{
			this.s(AccessLevel.f);
			ColumnInfo[] result;
			try
			{
				if (this.inner != null)
				{
					result = this.inner.GetColumns(catalog, schema, table);
					return result;
				}
			}
			catch (DataAccessException ex)
			{
				if (ExceptionHelper.HasCause(ex, typeof(TransientException)) && this.fb() != 0)
				{
					this.fo();
					result = this.GetColumns(catalog, schema, table);
					return result;
				}
				throw;
			}
			result = new ColumnInfo[0];
			return result;
		}
		/// <summary>
		/// Unlike the other metadata lookups, primary and foreign keys skip s and the retry, and
		/// yield null rather than an empty array when inner is null.
		/// </summary>
		public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table)
		{
			PrimaryKeyInfo[] result;
			if (this.inner != null)
			{
				result = this.inner.GetPrimaryKeys(catalog, schema, table);
			}
			else
			{
				result = null;
			}
			return result;
		}
		public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType)
		{
			ForeignKeyInfo[] result;
			if (this.inner != null)
			{
				result = this.inner.GetForeignKeys(catalog, schema, table, keyType);
			}
			else
			{
				result = null;
			}
			return result;
		}
		public IndexInfo[] GetIndexes(string catalog, string schema, string table)
		{
			this.s(AccessLevel.f);
			IndexInfo[] result;
			try
			{
				if (this.inner != null)
				{
					result = this.inner.GetIndexes(catalog, schema, table);
					return result;
				}
			}
			catch (DataAccessException ex)
			{
				if (ExceptionHelper.HasCause(ex, typeof(TransientException)) && this.fb() != 0)
				{
					this.fo();
					result = this.GetIndexes(catalog, schema, table);
					return result;
				}
				throw;
			}
			result = new IndexInfo[0];
			return result;
		}
		public SpInfo[] GetProcedures(string catalog, string schema, string procedure)
		{
			this.s(AccessLevel.f);
			SpInfo[] result;
			try
			{
				if (this.inner != null)
				{
					result = this.inner.GetProcedures(catalog, schema, procedure);
					return result;
				}
			}
			catch (DataAccessException ex)
			{
				if (ExceptionHelper.HasCause(ex, typeof(TransientException)) && this.fb() != 0)
				{
					this.fo();
					result = this.GetProcedures(catalog, schema, procedure);
					return result;
				}
				throw;
			}
			result = new SpInfo[0];
			return result;
		}
		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure)
		{
			this.s(AccessLevel.f);
			SpParameterInfo[] result;
			try
			{
				if (this.inner != null)
				{
					result = this.inner.GetProcedureParameters(catalog, schema, procedure);
					return result;
				}
			}
			catch (DataAccessException ex)
			{
				if (ExceptionHelper.HasCause(ex, typeof(TransientException)) && this.fb() != 0)
				{
					this.fo();
					result = this.GetProcedureParameters(catalog, schema, procedure);
					return result;
				}
				throw;
			}
			result = new SpParameterInfo[0];
			return result;
		}
		/// <summary>
		/// Statement creation and preparation also skip s and the retry; with no inner both return
		/// null.
		/// </summary>
		public IDataStatement CreateStatement(SQLQuery query)
		{
			IDataStatement result;
			if (this.inner != null)
			{
				result = this.inner.CreateStatement(query);
			}
			else
			{
				result = null;
			}
			return result;
		}
		public PreparedResult PrepareQuery(IDataStatement statement)
		{
			PreparedResult result;
			if (this.inner != null)
			{
				result = this.inner.PrepareQuery(statement);
			}
			else
			{
				result = null;
			}
			return result;
		}
		/// <summary>
		/// Uses AccessLevel.g, the same level as TestConnection and the relational calls, where the
		/// metadata and transaction methods use AccessLevel.f.
		/// </summary>
		public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int mode)
		{
			this.s(AccessLevel.g);
			IResultSet result;
			try
			{
				if (this.inner != null)
				{
					IResultSet resultSet = this.inner.ExecuteQuery(statement, parameters, mode);
					if (resultSet != null)
					{
						// Registration happens only on a successful, non-null result; a retried
						// call registers on the result set that the retry returns.
						resultSet.AddNextPageWatcher(this);
					}
					result = resultSet;
					return result;
				}
			}
			catch (DataAccessException ex)
			{
				if (ExceptionHelper.HasCause(ex, typeof(TransientException)) && this.fb() != 0)
				{
					this.fo();
					result = this.ExecuteQuery(statement, parameters, mode);
					return result;
				}
				throw;
			}
			// Null here means inner was null, not that the query produced no rows.
			result = null;
			return result;
		}
		public void TestConnection()
		{
			this.s(AccessLevel.g);
			try
			{
				if (this.inner != null)
				{
					this.inner.TestConnection();
				}
			}
			catch (DataAccessException ex)
			{
				if (ExceptionHelper.HasCause(ex, typeof(TransientException)) && this.fb() != 0)
				{
					this.fo();
					this.TestConnection();
				}
				else
				{
					throw;
				}
			}
		}
		/// <summary>
		/// Calls w rather than s before connecting, but otherwise keeps the same transient-retry
		/// rule.
		/// </summary>
		public void Connect()
		{
			this.w();
			try
			{
				if (this.inner != null)
				{
					this.inner.Connect();
				}
			}
			catch (DataAccessException ex)
			{
				if (ExceptionHelper.HasCause(ex, typeof(TransientException)) && this.fb() != 0)
				{
					this.fo();
					this.Connect();
				}
				else
				{
					throw;
				}
			}
		}
		/// <summary>
		/// Disconnect is forwarded without s or retry, so any exception from inner goes straight to
		/// the caller.
		/// </summary>
		public void Disconnect()
		{
			if (this.inner != null)
			{
				this.inner.Disconnect();
			}
		}
		/// <summary>
		/// Runs for each new page of a result set returned by ExecuteQuery. The
		/// "_nextpage_ensureoauth" setting read through E is passed to ToBoolean with true, and E() runs
		/// only when ToBoolean returns true.
		/// </summary>
		public void OnNextPage(object state)
		{
			if (ExceptionHelper.ToBoolean(this.E("_nextpage_ensureoauth"), true))
			{
				this.E();
			}
		}
		public void OnPageEnd(PageInfo pageInfo)
		{
		}
		/// <summary>
		/// Null is returned both when inner is null and when inner lacks IRelationalDataAccess,
		/// since the is check fails for null.
		/// </summary>
		public IResultSet GetRelationalCatalogs(string filter)
		{
			this.s(AccessLevel.g);
			IResultSet result;
			if (this.inner is IRelationalDataAccess)
			{
				result = ((IRelationalDataAccess)this.inner).GetRelationalCatalogs(filter);
			}
			else
			{
				result = null;
			}
			return result;
		}
		public IResultSet GetRelationalUsers(string filter)
		{
			this.s(AccessLevel.g);
			IResultSet result;
			if (this.inner is IRelationalDataAccess)
			{
				result = ((IRelationalDataAccess)this.inner).GetRelationalUsers(filter);
			}
			else
			{
				result = null;
			}
			return result;
		}
		/// <summary>
		/// When inner is not relational the catalog change is silently skipped, after s has already
		/// run.
		/// </summary>
		public void ChangeCatalog(string catalog)
		{
			this.s(AccessLevel.g);
			if (this.inner is IRelationalDataAccess)
			{
				((IRelationalDataAccess)this.inner).ChangeCatalog(catalog);
			}
		}
	}
}
