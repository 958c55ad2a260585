using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace EvdeFen.Cache
{
    /// <summary>
    /// Runs a CACHE or REPLICATE statement: the statement's query runs on the source data
    /// access, and its rows go into the cache database's table (the target named in the
    /// statement, else the source table's name) through the cache database's writer
    /// (IQueryCache). TRUNCATE empties the table first, DROPEXISTING makes it again from the
    /// source columns. REPLICATE merges the rows into those already cached; once the table
    /// holds rows, it reads only the source rows whose time-check column is at or after the
    /// newest value cached. CACHE BEGIN, COMMIT and ROLLBACK TRANSACTION group statements
    /// into one transaction of the cache database.
    /// </summary>
    public class CacheExecutor
    {
        private const string ResumeParameter = "evdefen_replicate_from";

        /// <summary>
        /// The cache transactions open in this process (CACHE BEGIN TRANSACTION id), each on the
        /// cache database connection that the statements naming it (WITH TRANSACTION = 'id')
        /// write through, until CACHE COMMIT or ROLLBACK TRANSACTION id ends it. Shared by every
        /// connection, so that open, use and end may come from different ones.
        /// </summary>
        private static readonly Dictionary<string, IDataAccess> OpenTransactions = new Dictionary<string, IDataAccess>(StringComparer.OrdinalIgnoreCase);

        private readonly IDataAccess source;
        private readonly Func<IDataAccess> createTarget;
        private IDataAccess target;

        /// <summary>
        /// The backup mode of the writes (QueryContext.U): 0 none; else a table the statement
        /// drops or empties is backed up first and put back when the write fails.
        /// </summary>
        public int BackupMode;

        /// <summary>
        /// Whether the source takes its statements with the parameters' values bound into them
        /// (a connector's own data access, which evaluates the statement itself) rather than as
        /// parameters beside the statement.
        /// </summary>
        public bool BindSourceParameters;

        /// <summary>
        /// createTarget makes a new, unconnected data access of the cache database; a statement
        /// outside a transaction connects one for itself and disconnects it when done.
        /// </summary>
        public CacheExecutor(IDataAccess source, Func<IDataAccess> createTarget)
        {
            this.source = source;
            this.createTarget = createTarget;
        }

        /// <summary>
        /// Runs the statement; its result holds the rows written into the cache. The time-check
        /// columns of a source table are its columns that an incremental REPLICATE resumes from,
        /// in order of preference. REPLICATE of several tables copies each into a table of its
        /// name; CACHE RENAME renames a cached table. CACHE BEGIN TRANSACTION id opens a
        /// transaction on the cache database; the statements WITH TRANSACTION = 'id' write in
        /// it; CACHE COMMIT or ROLLBACK TRANSACTION id keeps or undoes their writes.
        /// </summary>
        public IResultSet Execute(SqlCacheStatement cache, QueryParameterCollection parameters, Func<SqlTable, string[]> timeCheckColumns)
        {
            string transactionId = cache.GetTransactionId();
            if (cache.IsTransactionStatement())
                return RunTransactionStatement(cache, transactionId);
            if (!string.IsNullOrEmpty(transactionId))
            {
                target = FindTransaction(transactionId);
                return Run(cache, parameters, timeCheckColumns);
            }
            target = createTarget();
            target.Connect();
            try
            {
                return Run(cache, parameters, timeCheckColumns);
            }
            finally
            {
                target.Disconnect();
            }
        }

        private IResultSet Run(SqlCacheStatement cache, QueryParameterCollection parameters, Func<SqlTable, string[]> timeCheckColumns)
        {
            if (cache.IsRenameStatement())
                return Rename(cache.GetTable(), cache.GetNewTableName());
            SqlReplicateStatement replicate = cache as SqlReplicateStatement;
            if (replicate != null && cache.GetCacheStatement() == null && replicate.GetIncludedTables().Size() > 1)
            {
                int rows = 0;
                foreach (SqlTable included in replicate.GetIncludedTables())
                {
                    SqlCollection<SqlColumn> all = new SqlCollection<SqlColumn>();
                    all.Add(new SqlWildcardColumn());
                    SqlSelectStatement select = new SqlSelectStatement((Dialect)null);
                    select.SetColumns(all);
                    select.SetTable(included);
                    rows += Copy(cache, select, new SqlTable((string)null, (string)null, included.GetName()), parameters, timeCheckColumns);
                }
                return new NonQueryResult(rows, null);
            }
            SqlSelectStatement query = cache.GetCacheStatement() as SqlSelectStatement;
            if (query == null)
                throw new DataAccessException("CacheStatement", "Unsupported cache query: " + cache.GetCacheStatement());
            SqlTable named = cache.GetTable();
            SqlTable table = cache.HasTarget() ? new SqlTable(named.GetCatalog(), named.GetSchema(), named.GetName()) : new SqlTable((string)null, (string)null, named.GetName());
            return new NonQueryResult(Copy(cache, query, table, parameters, timeCheckColumns), null);
        }

        /// <summary>
        /// BEGIN connects a new cache database access and begins its transaction, under the id;
        /// COMMIT and ROLLBACK end the transaction of the id and disconnect its access. The id is
        /// kept only once the transaction has begun, and let go only once it has ended.
        /// </summary>
        private IResultSet RunTransactionStatement(SqlCacheStatement cache, string transactionId)
        {
            if (string.IsNullOrEmpty(transactionId))
                throw new DataAccessException("ExecutionException", "Transaction Id was missing.");
            lock (OpenTransactions)
            {
                if (cache.IsOpenTransaction())
                {
                    if (OpenTransactions.ContainsKey(transactionId))
                        throw new DataAccessException("ExecutionException", "Transaction [" + transactionId + "] is already open.");
                    IDataAccess access = createTarget();
                    access.Connect();
                    access.BeginTransaction();
                    OpenTransactions.Add(transactionId, access);
                }
                else
                {
                    IDataAccess access = FindTransaction(transactionId);
                    if (cache.IsCommitTransaction())
                        access.CommitTransaction();
                    else
                        access.RollbackTransaction();
                    access.Disconnect();
                    OpenTransactions.Remove(transactionId);
                }
            }
            return new NonQueryResult(0, null);
        }

        private static IDataAccess FindTransaction(string transactionId)
        {
            lock (OpenTransactions)
            {
                IDataAccess access;
                if (!OpenTransactions.TryGetValue(transactionId, out access))
                    throw new DataAccessException("ExecutionException", "The transaction [" + transactionId + "] does not exist.");
                return access;
            }
        }

        /// <summary>Writes the query's rows into the cache table; returns the rows written.</summary>
        private int Copy(SqlCacheStatement cache, SqlSelectStatement select, SqlTable table, QueryParameterCollection parameters, Func<SqlTable, string[]> timeCheckColumns)
        {
            IQueryCache writer = target as IQueryCache;
            if (writer == null)
                throw new DataAccessException("CacheStatement", "The cache database cannot take cached rows.");
            QueryContext context = new QueryContext();
            context.U = BackupMode;
            if (cache.IsDropExisting())
                context.y |= 1;
            if (cache.IsTruncate())
                context.WriteFlags |= 1;
            QueryParameterCollection sourceParameters = new QueryParameterCollection();
            if (parameters != null)
                sourceParameters.AddAll(parameters);
            if (cache is SqlReplicateStatement)
            {
                context.j = true;
                if (!cache.IsDropExisting() && !cache.IsTruncate() && timeCheckColumns != null)
                    select = ResumeAfterCached(select, table, timeCheckColumns(select.GetTable()), sourceParameters);
            }
            SqlParser sourceQuery = new SqlParser(select);
            if (BindSourceParameters)
                sourceQuery.BindParameters(sourceParameters);
            IDataStatement statement = source.CreateStatement(new SQLQuery(sourceQuery, 1));
            IResultSet rows = source.ExecuteQuery(statement, sourceParameters, 0);
            try
            {
                return writer.AdjustResultSet(rows, table, context).RowsAffected;
            }
            finally
            {
                rows.Close();
                statement.Close();
            }
        }

        private IResultSet Rename(SqlTable table, string newName)
        {
            IConnectionSource cacheDatabase = target as IConnectionSource;
            if (cacheDatabase == null)
                throw new DataAccessException("CacheStatement", "The cache database cannot rename tables.");
            SqlBuilder builder = SqlBuilder.CreateBuilder(cacheDatabase.GetDialect().dN());
            string sql = "ALTER TABLE " + builder.BuildTable(new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName()))
                + " RENAME TO " + cacheDatabase.GetDialect().Qr().QuoteIdentifierWithDot(newName);
            IDataStatement statement = target.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1));
            try
            {
                target.ExecuteQuery(statement, new QueryParameterCollection(), 0).Close();
            }
            finally
            {
                statement.Close();
            }
            return new NonQueryResult(0, null);
        }

        /// <summary>
        /// The query limited to the rows at or after the newest value the cache table holds in
        /// the first time-check column it has; the query unchanged when there is none, or the
        /// table is missing or empty.
        /// </summary>
        private SqlSelectStatement ResumeAfterCached(SqlSelectStatement select, SqlTable table, string[] timeCheckColumns, QueryParameterCollection parameters)
        {
            if (timeCheckColumns == null || timeCheckColumns.Length == 0)
                return select;
            ColumnInfo[] cached;
            try
            {
                cached = target.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
            }
            catch (Exception)
            {
                return select;
            }
            if (cached == null)
                return select;
            foreach (string column in timeCheckColumns)
            {
                ColumnInfo match = Array.Find(cached, c => string.Equals(c.GetColumnName(), column, StringComparison.OrdinalIgnoreCase));
                if (match == null)
                    continue;
                object newest = NewestValue(table, match.GetColumnName());
                if (newest == null)
                    return select;
                SqlSelectStatement limited = (SqlSelectStatement)select.Clone();
                SqlConditionNode from = new SqlCriteria(new SqlGeneralColumn(column), ComparisonType.BIGGER_EQUAL, new SqlValueExpression("@" + ResumeParameter));
                SqlConditionNode criteria = limited.GetCriteria();
                limited.SetCriteria(criteria == null ? from : new SqlCondition(criteria, SqlLogicalOperator.And, from));
                parameters.Add(new QueryParameter(ResumeParameter, newest));
                return limited;
            }
            return select;
        }

        private object NewestValue(SqlTable table, string column)
        {
            SqlCollection<SqlExpression> arguments = new SqlCollection<SqlExpression>();
            arguments.Add(new SqlGeneralColumn(column));
            SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
            columns.Add(new SqlFormulaColumn("MAX", arguments));
            SqlSelectStatement newest = new SqlSelectStatement((Dialect)null);
            newest.SetColumns(columns);
            newest.SetTable(table);
            IDataStatement statement = target.CreateStatement(new SQLQuery(new SqlParser(newest), 1));
            IResultSet result = target.ExecuteQuery(statement, new QueryParameterCollection(), 0);
            try
            {
                return result.Next() ? result.GetValue(0) : null;
            }
            finally
            {
                result.Close();
                statement.Close();
            }
        }
    }
}
