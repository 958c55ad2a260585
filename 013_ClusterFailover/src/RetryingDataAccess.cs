/*
 * Wraps another data-access object and forwards each call to it, retrying some of them when the
 * failure is traced to a lost connection. Guarded calls follow one pattern: announce the call to
 * the base class with an operation kind, forward to the inner object, and on a DataAccessException
 * whose cause is ConnectionLostException, consume a retry and call the same method again while
 * RetriesLeft() is nonzero. The retry budget is read through the base class, so every nested
 * attempt sees the same count. When the inner object is null, calls fall back to fixed defaults
 * instead of throwing. Query results register this object as a next-page watcher so that it can
 * refresh authentication between pages.
 */
using EvdeFen.Sql;

namespace Cluster.Failover {
	/// <summary>
	/// Besides the data-access interfaces, the class implements INextPageWatcher through OnNextPage
	/// and OnPageEnd. It implements IRelationalDataAccess through the three relational methods at
	/// the end.
	/// </summary>
	internal sealed class RetryingDataAccess : DataAccessBase, EvdeFen.Sql.IDataAccess, EvdeFen.Sql.INextPageWatcher, EvdeFen.Sql.IRelationalDataAccess {
		/// <summary>
		/// May be null. Every forwarding method checks it first and returns a default or does
		/// nothing when it is absent.
		/// </summary>
		private EvdeFen.Sql.IDataAccess inner;

		/// <summary>
		/// The connection goes to the base class, which supplies the retry budget and connection
		/// properties. innerAccess is stored as given, without a null check.
		/// </summary>
		public RetryingDataAccess(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.IDataAccess innerAccess)
			: base(connection) {
			this.inner = innerAccess;
		}

		public bool GetAutoCommit() {
			base.BeginCall(OperationKind.Metadata);
			try {
				if (this.inner != null) {
					return this.inner.GetAutoCommit();
				}
			} catch (DataAccessException ex) {
				// Retries only when the failure matches ConnectionLostException and base.RetriesLeft() is
				// nonzero. Any other failure, or a zero RetriesLeft(), is rethrown. The retry calls this
				// method again, so base.BeginCall runs again before the next attempt.
				if (ExceptionFilter.HasCause(ex, typeof(ConnectionLostException)) && base.RetriesLeft() != 0) {
					base.UseRetry();
					return this.GetAutoCommit();
				}
				throw;
			}
			// Reached only when inner is null, because the forwarding path either returns or
			// throws. With no inner object, auto-commit reports as on.
			return true;
		}

		public void SetAutoCommit(bool autoCommit) {
			base.BeginCall(OperationKind.Metadata);
			try {
				if (this.inner != null) {
					this.inner.SetAutoCommit(autoCommit);
				}
			} catch (DataAccessException ex) {
				// Same retry rule as GetAutoCommit, written as the negated test: rethrow unless
				// the failure is a lost connection and RetriesLeft() is nonzero.
				if (!ExceptionFilter.HasCause(ex, typeof(ConnectionLostException)) || base.RetriesLeft() == 0) {
					throw;
				}
				base.UseRetry();
				this.SetAutoCommit(autoCommit);
			}
		}

		/// <summary>
		/// Transaction control is announced to the base class as a Metadata operation, like the
		/// other settings calls.
		/// </summary>
		public void BeginTransaction() {
			base.BeginCall(OperationKind.Metadata);
			try {
				if (this.inner != null) {
					this.inner.BeginTransaction();
				}
			} catch (DataAccessException ex) {
				if (!ExceptionFilter.HasCause(ex, typeof(ConnectionLostException)) || base.RetriesLeft() == 0) {
					throw;
				}
				base.UseRetry();
				this.BeginTransaction();
			}
		}

		public void CommitTransaction() {
			base.BeginCall(OperationKind.Metadata);
			try {
				if (this.inner != null) {
					this.inner.CommitTransaction();
				}
			} catch (DataAccessException ex) {
				if (!ExceptionFilter.HasCause(ex, typeof(ConnectionLostException)) || base.RetriesLeft() == 0) {
					throw;
				}
				base.UseRetry();
				this.CommitTransaction();
			}
		}

		public void RollbackTransaction() {
			base.BeginCall(OperationKind.Metadata);
			try {
				if (this.inner != null) {
					this.inner.RollbackTransaction();
				}
			} catch (DataAccessException ex) {
				if (!ExceptionFilter.HasCause(ex, typeof(ConnectionLostException)) || base.RetriesLeft() == 0) {
					throw;
				}
				base.UseRetry();
				this.RollbackTransaction();
			}
		}

		/// <summary>
		/// Exposes the wrapped object directly, so callers can reach past the retry layer. The
		/// result is null if none was supplied.
		/// </summary>
		public EvdeFen.Sql.IDataAccess GetNext() {
			return this.inner;
		}

		public int GetIsolationLevel() {
			base.BeginCall(OperationKind.Metadata);
			try {
				if (this.inner != null) {
					return this.inner.GetIsolationLevel();
				}
			} catch (DataAccessException ex) {
				if (ExceptionFilter.HasCause(ex, typeof(ConnectionLostException)) && base.RetriesLeft() != 0) {
					base.UseRetry();
					return this.GetIsolationLevel();
				}
				throw;
			}
			// A value of -1 means no inner object was present to report a level.
			return -1;
		}

		public void SetIsolationLevel(int level) {
			base.BeginCall(OperationKind.Metadata);
			try {
				if (this.inner != null) {
					this.inner.SetIsolationLevel(level);
				}
			} catch (DataAccessException ex) {
				if (!ExceptionFilter.HasCause(ex, typeof(ConnectionLostException)) || base.RetriesLeft() == 0) {
					throw;
				}
				base.UseRetry();
				this.SetIsolationLevel(level);
			}
		}

		/// <summary>
		/// Forwarded with no BeginCall call and no retry, so any failure reaches the caller directly.
		/// </summary>
		public void CancelQuery(EvdeFen.Sql.IDataStatement statement) {
			if (this.inner != null) {
				this.inner.CancelQuery(statement);
			}
		}

		/// <summary>
		/// Not forwarded, so the inner object is never reset through this wrapper.
		/// </summary>
		public void Reset() {
		}

		public EvdeFen.Sql.CatalogInfo[] GetCatalogs() {
			base.BeginCall(OperationKind.Metadata);
			try {
				if (this.inner != null) {
					return this.inner.GetCatalogs();
				}
			} catch (DataAccessException ex) {
				if (ExceptionFilter.HasCause(ex, typeof(ConnectionLostException)) && base.RetriesLeft() != 0) {
					base.UseRetry();
					return this.GetCatalogs();
				}
				throw;
			}
			// Returns a zero-length array rather than null when there is no inner object. The
			// other guarded metadata calls below do the same.
			return new EvdeFen.Sql.CatalogInfo[0];
		}

		public EvdeFen.Sql.SchemaInfo[] GetSchemas(string catalog) {
			base.BeginCall(OperationKind.Metadata);
			try {
				if (this.inner != null) {
					return this.inner.GetSchemas(catalog);
				}
			} catch (DataAccessException ex) {
				if (ExceptionFilter.HasCause(ex, typeof(ConnectionLostException)) && base.RetriesLeft() != 0) {
					base.UseRetry();
					return this.GetSchemas(catalog);
				}
				throw;
			}
			return new EvdeFen.Sql.SchemaInfo[0];
		}

		public EvdeFen.Sql.TableInfo[] GetTables(string catalog, string schema, string table, string[] tableTypes) {
			base.BeginCall(OperationKind.Metadata);
			try {
				if (this.inner != null) {
					return this.inner.GetTables(catalog, schema, table, tableTypes);
				}
			} catch (DataAccessException ex) {
				if (ExceptionFilter.HasCause(ex, typeof(ConnectionLostException)) && base.RetriesLeft() != 0) {
					base.UseRetry();
					return this.GetTables(catalog, schema, table, tableTypes);
				}
				throw;
			}
			return new EvdeFen.Sql.TableInfo[0];
		}

		public EvdeFen.Sql.ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			base.BeginCall(OperationKind.Metadata);
			try {
				if (this.inner != null) {
					return this.inner.GetColumns(catalog, schema, table);
				}
			} catch (DataAccessException ex) {
				if (ExceptionFilter.HasCause(ex, typeof(ConnectionLostException)) && base.RetriesLeft() != 0) {
					base.UseRetry();
					return this.GetColumns(catalog, schema, table);
				}
				throw;
			}
			return new EvdeFen.Sql.ColumnInfo[0];
		}

		public EvdeFen.Sql.PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
			// Unlike the other metadata calls, this has no BeginCall call and no retry, and it returns
			// null rather than an empty array when there is no inner access.
			if (this.inner != null) {
				return this.inner.GetPrimaryKeys(catalog, schema, table);
			}
			return null;
		}

		/// <summary>
		/// Follows the same unguarded pattern as GetPrimaryKeys, so a lost connection here is not
		/// retried.
		/// </summary>
		public EvdeFen.Sql.ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) {
			if (this.inner != null) {
				return this.inner.GetForeignKeys(catalog, schema, table, keyType);
			}
			return null;
		}

		public EvdeFen.Sql.IndexInfo[] GetIndexes(string catalog, string schema, string table) {
			base.BeginCall(OperationKind.Metadata);
			try {
				if (this.inner != null) {
					return this.inner.GetIndexes(catalog, schema, table);
				}
			} catch (DataAccessException ex) {
				if (ExceptionFilter.HasCause(ex, typeof(ConnectionLostException)) && base.RetriesLeft() != 0) {
					base.UseRetry();
					return this.GetIndexes(catalog, schema, table);
				}
				throw;
			}
			return new EvdeFen.Sql.IndexInfo[0];
		}

		public EvdeFen.Sql.SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			base.BeginCall(OperationKind.Metadata);
			try {
				if (this.inner != null) {
					return this.inner.GetProcedures(catalog, schema, procedure);
				}
			} catch (DataAccessException ex) {
				if (ExceptionFilter.HasCause(ex, typeof(ConnectionLostException)) && base.RetriesLeft() != 0) {
					base.UseRetry();
					return this.GetProcedures(catalog, schema, procedure);
				}
				throw;
			}
			return new EvdeFen.Sql.SpInfo[0];
		}

		public EvdeFen.Sql.SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			base.BeginCall(OperationKind.Metadata);
			try {
				if (this.inner != null) {
					return this.inner.GetProcedureParameters(catalog, schema, procedure);
				}
			} catch (DataAccessException ex) {
				if (ExceptionFilter.HasCause(ex, typeof(ConnectionLostException)) && base.RetriesLeft() != 0) {
					base.UseRetry();
					return this.GetProcedureParameters(catalog, schema, procedure);
				}
				throw;
			}
			return new EvdeFen.Sql.SpParameterInfo[0];
		}

		/// <summary>
		/// Statement creation is forwarded without BeginCall or retry. A null result means there
		/// was no inner object.
		/// </summary>
		public EvdeFen.Sql.IDataStatement CreateStatement(EvdeFen.Sql.SQLQuery query) {
			if (this.inner != null) {
				return this.inner.CreateStatement(query);
			}
			return null;
		}

		/// <summary>
		/// Preparation is also unguarded. A lost connection during prepare reaches the caller even
		/// when retries remain.
		/// </summary>
		public EvdeFen.Sql.PreparedResult PrepareQuery(EvdeFen.Sql.IDataStatement statement) {
			if (this.inner != null) {
				return this.inner.PrepareQuery(statement);
			}
			return null;
		}

		public EvdeFen.Sql.IResultSet ExecuteQuery(EvdeFen.Sql.IDataStatement statement, EvdeFen.Sql.QueryParameterCollection parameters, int maxRows) {
			// Queries are announced as OperationKind.Query, unlike the metadata calls above.
			base.BeginCall(OperationKind.Query);
			try {
				if (this.inner != null) {
					EvdeFen.Sql.IResultSet resultSet = this.inner.ExecuteQuery(statement, parameters, maxRows);
					if (resultSet != null) {
						// Registers this object as a next-page watcher on the returned result set,
						// so page events reach OnNextPage and OnPageEnd. A null result set is
						// returned without registration.
						resultSet.AddNextPageWatcher(this);
					}
					return resultSet;
				}
			} catch (DataAccessException ex) {
				if (ExceptionFilter.HasCause(ex, typeof(ConnectionLostException)) && base.RetriesLeft() != 0) {
					base.UseRetry();
					// The retry repeats the query with the same statement, parameters and maxRows.
					// Only the result set from the attempt that succeeds gets the watcher added,
					// by that inner call.
					return this.ExecuteQuery(statement, parameters, maxRows);
				}
				throw;
			}
			return null;
		}

		public void TestConnection() {
			// Also tagged as a Query operation, so it shares the query path's handling in the base
			// class.
			base.BeginCall(OperationKind.Query);
			try {
				if (this.inner != null) {
					this.inner.TestConnection();
				}
			} catch (DataAccessException ex) {
				if (!ExceptionFilter.HasCause(ex, typeof(ConnectionLostException)) || base.RetriesLeft() == 0) {
					throw;
				}
				base.UseRetry();
				this.TestConnection();
			}
		}

		public void Connect() {
			// Connect calls base.BeginConnect() where the other guarded calls use base.BeginCall. Its retry rule is
			// the same.
			base.BeginConnect();
			try {
				if (this.inner != null) {
					this.inner.Connect();
				}
			} catch (DataAccessException ex) {
				if (!ExceptionFilter.HasCause(ex, typeof(ConnectionLostException)) || base.RetriesLeft() == 0) {
					throw;
				}
				base.UseRetry();
				this.Connect();
			}
		}

		/// <summary>
		/// No BeginCall and no retry. A failure while disconnecting goes straight to the caller.
		/// </summary>
		public void Disconnect() {
			if (this.inner != null) {
				this.inner.Disconnect();
			}
		}

		public void OnNextPage(object state) {
			// The "_nextpage_ensureoauth" setting is passed to ParseBool with true. EnsureFreshToken() runs only when
			// that check passes, which refreshes authentication before the next page is read.
			if (ExceptionFilter.ParseBool(base.GetConnectionProperty("_nextpage_ensureoauth"), true)) {
				this.EnsureFreshToken();
			}
		}

		/// <summary>
		/// Page-end notifications are accepted but ignored.
		/// </summary>
		public void OnPageEnd(EvdeFen.Sql.PageInfo pageInfo) {
		}

		public EvdeFen.Sql.IResultSet GetRelationalCatalogs(string filter) {
			// BeginCall runs, but there is no try/catch, so a lost connection is not retried here.
			// The result is null when inner is null or does not implement IRelationalDataAccess,
			// because the type test fails for null.
			base.BeginCall(OperationKind.Query);
			if (this.inner is EvdeFen.Sql.IRelationalDataAccess) {
				return ((EvdeFen.Sql.IRelationalDataAccess)this.inner).GetRelationalCatalogs(filter);
			}
			return null;
		}

		public EvdeFen.Sql.IResultSet GetRelationalUsers(string filter) {
			// Same shape as GetRelationalCatalogs: announced as a Query, forwarded only to a
			// relational inner object, and never retried.
			base.BeginCall(OperationKind.Query);
			if (this.inner is EvdeFen.Sql.IRelationalDataAccess) {
				return ((EvdeFen.Sql.IRelationalDataAccess)this.inner).GetRelationalUsers(filter);
			}
			return null;
		}

		public void ChangeCatalog(string catalog) {
			// When inner is not relational, the call is still announced to the base class but the
			// catalog change is silently skipped.
			base.BeginCall(OperationKind.Query);
			if (this.inner is EvdeFen.Sql.IRelationalDataAccess) {
				((EvdeFen.Sql.IRelationalDataAccess)this.inner).ChangeCatalog(catalog);
			}
		}
	}
}
