extern alias ProviderMetadata;
using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// The cache database of a connection's CACHE and REPLICATE statements: the provider
    /// (CacheProvider) and connection string (CacheConnection) of the connection, with its
    /// command timeout for the cache (CacheCommandTimeout). PostgreSQL (Npgsql) is written
    /// through 008's PostgreSQL cache target on the shared cache engine.
    /// </summary>
    internal static class CacheDatabase
    {
        public static IDataAccess Create(ConnectionInfo connection)
        {
            string provider = connection.GetConnectionProperty("CacheProvider");
            if (StringHelper.IsNullOrEmpty(provider))
            {
                throw new DataAccessException("CacheException", "No provider for the cache database was configured. Set this with the CacheProvider property.");
            }
            string connectionString = connection.GetConnectionProperty("CacheConnection");
            if (StringHelper.IsNullOrEmpty(connectionString))
            {
                throw new DataAccessException("CacheException", "The connection string to the cache was not configured. Set this with the CacheConnection property.");
            }
            ProviderMetadata::ProviderMetadata.ArgumentDictionary settings = new ProviderMetadata::ProviderMetadata.ArgumentDictionary();
            settings.S("providername", provider);
            settings.S("connectionstring", connectionString);
            if (!StringHelper.IsNullOrEmpty(connection.GetConnectionProperty("CacheCommandTimeout")))
            {
                settings.S("commandtimeout", connection.GetConnectionProperty("CacheCommandTimeout"));
            }
            string name = provider.ToLowerInvariant();
            if (name.Contains("npgsql") || name.Contains("postgres"))
            {
                return new ProviderMetadata::ProviderMetadata.PostgreSqlCatalogDriver(new ProviderMetadata::ProviderMetadata.ConnectionProxy(settings, connection));
            }
            throw new DataAccessException("CacheException", "The cache provider '" + provider + "' is not supported.");
        }
    }
}
