using System;
using EvdeFen.Cache;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The cache data access factory of a connection: a data access of the cache database the
	/// driver names, over the cache settings (providername, connectionstring, ...) the connection
	/// hands it. A MariaDB driver name gets MariaDbDataAccess; any other is loaded by its name
	/// (an invariant name such as Npgsql, or an assembly name such as MySqlConnector).
	/// </summary>
	internal class CacheAccessFactory {
		private readonly DevOpsConnection connection;

		internal CacheAccessFactory(DevOpsConnection connection) {
			this.connection = connection;
		}

		/// <summary>The data access the cache statements write through.</summary>
		internal IDataAccessor CreateWriteAccess(string driver, ObjectDictionary settings) {
			return Create(driver, settings);
		}

		/// <summary>The data access the cached tables are read through.</summary>
		internal IDataAccessor CreateReadAccess(string driver, ObjectDictionary settings) {
			return Create(driver, settings);
		}

		/// <summary>Called when the connection's state is reset; the factory keeps no access.</summary>
		internal void Reset() {
		}

		private IDataAccessor Create(string driver, ObjectDictionary settings) {
			PostgresDataConnection properties = new PostgresDataConnection(settings, connection);
			if (MariaDbDataAccess.IsSystemTable(driver)) {
				return new MariaDbDataAccess(properties);
			}
			return new DatabaseConnection(properties, driver, ProviderTypeInfo.E(driver));
		}
	}
}
