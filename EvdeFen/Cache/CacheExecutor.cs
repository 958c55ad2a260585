using System;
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
    /// newest value cached.
    /// </summary>
    public class CacheExecutor
    {
        private const string ResumeParameter = "evdefen_replicate_from";

        private readonly IDataAccess source;
        private readonly IDataAccess target;

        public CacheExecutor(IDataAccess source, IDataAccess target)
        {
            this.source = source;
            this.target = target;
        }

        /// <summary>
        /// Runs the statement; its result holds the rows written into the cache. The time-check
        /// columns of a source table are its columns that an incremental REPLICATE resumes from,
        /// in order of preference. REPLICATE of several tables copies each into a table of its
        /// name; CACHE RENAME renames a cached table.
        /// </summary>
        public IResultSet Execute(SqlCacheStatement cache, QueryParameterCollection parameters, Func<SqlTable, string[]> timeCheckColumns)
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
            if (cache.IsTransactionStatement() || query == null)
                throw new DataAccessException("CacheStatement", "Unsupported cache query: " + cache.GetCacheStatement());
            SqlTable named = cache.GetTable();
            SqlTable table = cache.HasTarget() ? new SqlTable(named.GetCatalog(), named.GetSchema(), named.GetName()) : new SqlTable((string)null, (string)null, named.GetName());
            return new NonQueryResult(Copy(cache, query, table, parameters, timeCheckColumns), null);
        }

        /// <summary>Writes the query's rows into the cache table; returns the rows written.</summary>
        private int Copy(SqlCacheStatement cache, SqlSelectStatement select, SqlTable table, QueryParameterCollection parameters, Func<SqlTable, string[]> timeCheckColumns)
        {
            IQueryCache writer = target as IQueryCache;
            if (writer == null)
                throw new DataAccessException("CacheStatement", "The cache database cannot take cached rows.");
            QueryContext context = new QueryContext();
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
            IDataStatement statement = source.CreateStatement(new SQLQuery(new SqlParser(select), 1));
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
