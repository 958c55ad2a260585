/*
 * Maintains a cache of table contents that queries run against. Execute takes a static lock,
 * captures the cache provider from the statement's connection and routes to ExecuteCached, which
 * calls EnsureCached to reuse an unexpired entry or PopulateCache to fill the cache before running
 * the query. Each filled table is recorded in entries with its lifetime, and AddEntry starts the
 * CacheCleaner, whose sweep calls InvalidateTable to drop expired tables under the same lock.
 * DropTable removes entries and, through ClearAll, stops the timer. Drops from the cleaner use the
 * session info kept from the last statement, so they depend on a statement having run first.
 */
using System;
using System.Threading;
using EvdeFen.Sql;

#nullable disable
namespace DevOpsConnector
{
    internal class CacheManager
    {
        /// <summary>
        /// When true, entry lifetimes come from the cache provider of each statement's connection;
        /// otherwise defaultTimeout is used, and its -1 means entries never expire.
        /// </summary>
        private bool useProviderTimeout = true;
        private int defaultTimeout = -1;
        /// <summary>
        /// Keyed by lowercased table name; the cleaner reads it through GetKeys and GetEntry.
        /// </summary>
        private CacheDictionary<string, CacheEntry> entries = new CacheDictionary<string, CacheEntry>();
        private CacheCleaner cleaner = null;
        /// <summary>The cache provider of the last statement run, which the cleaner's drops use.</summary>
        private ISessionInfo sessionInfo = null;
        private static CacheDictionary<string, CacheManager> instances = new CacheDictionary<string, CacheManager>();
        /// <summary>
        /// Static, so one lock serializes Execute across every CacheManager.
        /// </summary>
        private static object syncLock = new object();

        private CacheManager()
        {
            cleaner = new CacheCleaner(this);
        }

        /// <summary>
        /// The cleaner's sweep calls this; any exception from the drop is caught and discarded, so
        /// it does not leave the timer callback.
        /// </summary>
        public void InvalidateTable(string a)
        {
            try
            {
                Execute(1, a);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Copies the current keys into a new array, so the caller iterates over a snapshot while
        /// InvalidateTable removes entries.
        /// </summary>
        public string[] GetKeys()
        {
            ItemList<string> keys = new ItemList<string>();
            Enumerator2 enumerator = entries.E();
            while (enumerator.Ur())
                keys.Add((string)enumerator.UY());
            string[] b = keys.ToTypedArray(typeof(string));
            return b;
        }

        public CacheEntry GetEntry(string a)
        {
            CacheEntry entry = entries.P(a.ToLower());
            return entry;
        }

        private bool ContainsTable(string a)
        {
            bool flag = entries.ContainsKey(a.ToLower());
            return flag;
        }

        /// <summary>
        /// Fills the cache for the SELECT's table and returns true only when the fill reported more
        /// than zero affected rows; with no data access or no SELECT it returns false without
        /// touching the cache. Mode 3 deletes the rows that match the statement's criteria, mode 2
        /// caches the statement itself, and any other mode caches the whole table.
        /// </summary>
        private bool PopulateCache(IDataAccess a, int e, StatementBase f, int g)
        {
            if (a == null)
                return false;
            SqlParser sqlParser = f.GetParser();
            if (sqlParser.GetSelect() == null)
                return false;
            string name = sqlParser.GetSelect().GetTable().GetName();
            string schema = sqlParser.GetSelect().GetTable().GetSchema();
            IDataStatement dataStatement = (IDataStatement)null;
            IResultSet resultSet = (IResultSet)null;
            int rowsAffected1;
            try
            {
                SqlStatement statement;
                if (e == 3)
                {
                    // When ColumnDefinitionFactory.P returns false for the table, mode 3 counts as
                    // zero rows, which leads to DropTable below.
                    if (ColumnDefinitionFactory.P(a, new SqlTable(name)))
                    {
                        statement = sqlParser.GetStatement();
                        SqlDeleteStatement sqlDeleteStatement = new SqlDeleteStatement((Dialect)null);
                        ((SqlUpdateOrDeleteStatement)sqlDeleteStatement).SetTable(statement.GetTable());
                        ((SqlUpdateOrDeleteStatement)sqlDeleteStatement).SetCriteria(statement.GetCriteria());
                        // The DELETE is built from the statement's table and criteria, rendered to
                        // text and reparsed, then run with the original parameters.
                        dataStatement = a.CreateStatement(new SQLQuery(SqlParser.Parse(SqlBuilder.CreateBuilder().Build((SqlStatement)sqlDeleteStatement)), 1));
                        resultSet = a.ExecuteQuery(dataStatement, (QueryParameterCollection)f.GetParameters(), 0);
                        rowsAffected1 = resultSet.GetRowsAffected();
                    }
                    else
                        rowsAffected1 = 0;
                }
                else
                {
                    int num1 = 58;
                    int offset = 0;
                    string sql;
                    if (e == 2)
                    {
                        sql = "CACHE " + SqlBuilder.CreateBuilder().Build(sqlParser.GetStatement());
                    }
                    else
                    {
                        string[] strArray = new string[5];
                        int index1 = 0;
                        string str1 = "CACHE SELECT * FROM ";
                        strArray[index1] = str1;
                        int index2 = 1;
                        string str2;
                        // Example: an empty schema and the name Items give CACHE SELECT * FROM
                        // [Items]; a non-empty schema is added in its own brackets before the
                        // table.
                        if (!StringUtil.QL(schema))
                            str2 = "[" + schema + "]";
                        else
                            str2 = "";
                        strArray[index2] = str2;
                        int index3 = 2;
                        string str3 = "[";
                        strArray[index3] = str3;
                        int index4 = 3;
                        string str4 = name;
                        strArray[index4] = str4;
                        int index5 = 4;
                        string str5 = "]";
                        strArray[index5] = str5;
                        sql = string.Concat(strArray);
                        offset = 1;
                    }
                    // The executor takes the calling statement's connection, and it must have that
                    // context and the parser before ResolveCacheTable, which reads both.
                    CacheExecutor executor = new CacheExecutor(false);
                    ((StatementBase)executor).SetContext(f.GetContext());
                    executor.SetParser(SqlParser.Parse(sql));
                    ((StatementBase)executor).SetResultType(1);
                    executor.ResolveCacheTable();
                    executor.SetDataAccess(a);
                    executor.Options.x = num1;
                    // The offset is 1 for the whole-table fill and 0 for mode 2.
                    executor.Options.V = offset;
                    executor.Options.W = 0;
                    resultSet = executor.ExecuteQuery2(f.GetParameters());
                    rowsAffected1 = resultSet.GetRowsAffected();
                }
            }
            finally
            {
                // Both resources are closed whether the fill succeeded or threw, and close
                // failures are discarded so that they cannot replace the outcome.
                if (resultSet != null)
                {
                    try
                    {
                        resultSet.Close();
                    }
                    catch (Exception ex)
                    {
                    }
                }
                if (dataStatement != null)
                {
                    try
                    {
                        dataStatement.Close();
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            // Only a fill that affected rows is recorded, with lifetime g; otherwise the table is
            // dropped.
            if (rowsAffected1 > 0)
            {
                this.AddEntry(name, g);
                return true;
            }
            this.DropTable(a, name);
            return false;
        }

        /// <summary>
        /// Keys are lowercased like every lookup here; StartTimer returns at once if the timer
        /// already runs, so every add may call it.
        /// </summary>
        private void AddEntry(string a, int e)
        {
            entries.c(a.ToLower(), new CacheEntry(e));
            cleaner.StartTimer();
        }

        private object Execute(int a, object e)
        {
            object obj = null;
            bool lockTaken = false;
            object obj1;
            try
            {
                // With the lockTaken form, Exit runs only if Enter actually acquired the lock.
                Monitor.Enter(obj = CacheManager.syncLock, ref lockTaken);
                // Operation 1 gets the table name from InvalidateTable and drops it through the
                // cache provider kept from the last statement; any other operation gets a statement.
                if (a != 1)
                    this.sessionInfo = ((StatementBase)e).GetContext().GetCacheProvider();
                ISessionInfo sessionInfo = this.sessionInfo;
                switch (a)
                {
                    case 1:
                        IDataAccess dataAccess1 = sessionInfo.J(false).k();
                        string str = (string)e;
                        this.DropTable(dataAccess1, str);
                        obj1 = null;
                        break;
                    default:
                        IDataAccess dataAccess2 = sessionInfo.J(true).k();
                        // Returns the result set, or null when the cache could not be filled or
                        // the query failed.
                        obj1 = this.ExecuteCached(dataAccess2, a, e);
                        break;
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(obj);
            }
            return obj1;
        }

        private object ExecuteCached(IDataAccess a, int e, object f)
        {
            StatementBase statement = (StatementBase)f;
            SqlParser sqlParser = statement.GetParser();
            string tableName = sqlParser.GetSelect().GetTableName();
            // The operation code is passed on as the fill mode, so code 0 allows an existing entry
            // to be reused and any other code always refills.
            if (!this.EnsureCached(a, statement, e))
                return (object)null;
            try
            {
                return a.ExecuteQuery(a.CreateStatement(new SQLQuery(sqlParser, 1)), (QueryParameterCollection)statement.GetParameters(), 0);
            }
            catch (Exception ex)
            {
                // A failed query drops the table so that the next call rebuilds it; the exception
                // is not rethrown, and the caller receives null.
                this.DropTable(a, tableName);
            }
            return (object)null;
        }

        /// <summary>
        /// Does nothing without a data access. A recorded table is passed to
        /// ColumnDefinitionFactory.b and then removed from entries; if that call throws, ClearAll
        /// runs first and the removal still follows.
        /// </summary>
        private void DropTable(IDataAccess a, string e)
        {
            if (a == null)
                return;
            if (this.entries.ContainsKey(e.ToLower()))
            {
                try
                {
                    ColumnDefinitionFactory.b(a, new SqlTable(e));
                }
                catch (Exception ex)
                {
                    this.ClearAll();
                }
                this.entries.E(e.ToLower());
            }
            if (this.entries.k() > 0)
                return;
            this.ClearAll();
        }

        private bool EnsureCached(IDataAccess a, StatementBase e, int f)
        {
            SqlQueryStatement select = e.GetParser().GetSelect();
            DevOpsConnection connection = e.GetContext();
            // Example: with useProviderTimeout false, the defaultTimeout of -1 makes
            // IsExpiredAfter always return false, so a cached table is reused indefinitely.
            int num = this.useProviderTimeout ? connection.GetCacheProvider().u() : this.defaultTimeout;
            // Only mode 0 may reuse an existing entry; an expired one is dropped and then refilled
            // below.
            if (f == 0 && this.ContainsTable(select.GetTableName()))
            {
                CacheEntry entry = this.GetEntry(select.GetTableName());
                if (!entry.IsExpiredAfter(num))
                    return true;
                this.DropTable(a, select.GetTableName());
            }
            // Reached for every non-zero mode, for a table not yet cached, and after an expired
            // entry was dropped.
            return this.PopulateCache(a, f, e, num);
        }

        /// <summary>
        /// Stops the cleaner's timer and empties entries; the next AddEntry starts the timer again.
        /// </summary>
        private void ClearAll()
        {
            this.cleaner.StopTimer();
            this.entries.Clear();
        }
    }
}
