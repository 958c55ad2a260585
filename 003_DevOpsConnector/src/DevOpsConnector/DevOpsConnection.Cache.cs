using System;
using EvdeFen.Cache;
using EvdeFen.Sql;

namespace DevOpsConnector {
	// DevOpsConnection's CACHE and REPLICATE statements (the cache job), on the shared cache engine.
	internal partial class DevOpsConnection {
		/// <summary>
		/// Runs a CACHE or REPLICATE statement: its query runs on this connection's data access,
		/// and its rows go into the cache database that CacheProvider and CacheConnection name,
		/// through that database's data access (CreateCacheDataAccess). REPLICATE resumes from the
		/// first of the ReplicationTimeCheckColumns that the cached table has. A table the statement
		/// drops (DROPEXISTING) or empties (TRUNCATE) is backed up first and put back when the
		/// write fails (the backup mode the cache statements take unless told otherwise).
		/// </summary>
		public IResultSet ExecuteCache(SqlCacheStatement cache, QueryParameterCollection parameters) {
			string[] timeCheckColumns = AzureDevOpsSettings.sharedOptions.GetConfigAsStringArray(DbOptions.ReplicationTimeCheckColumns, new string[0]);
			EvdeFen.Cache.CacheExecutor executor = new EvdeFen.Cache.CacheExecutor(GetDataAccess(), () => CreateCacheDataAccess(true));
			executor.BackupMode = 1;
			executor.BindSourceParameters = true;
			return executor.Execute(cache, parameters, table => timeCheckColumns);
		}
	}
}
