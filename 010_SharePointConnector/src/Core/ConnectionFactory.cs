using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace SharePointConnector
{
    /// <summary>
    /// Holds what connections share in this process: the secured connection-string builders by
    /// connection string (the pools ClearPool and ClearAll empty) and the functions registered
    /// for SQL.
    /// </summary>
    internal class ConnectionFactory
    {
        private static readonly ConnectionFactory instance = new ConnectionFactory();
        private readonly Dictionary<string, ConnectionStringWithInfo> builders = new Dictionary<string, ConnectionStringWithInfo>();
        private readonly List<IFunction> functions = new List<IFunction>();

        public static ConnectionFactory GetFactory()
        {
            return instance;
        }

        /// <summary>
        /// The secured builder kept for the connection string, or null when none is kept.
        /// </summary>
        public ConnectionStringWithInfo GetSecureConnectionStringBuilder(string connectionString)
        {
            ConnectionStringWithInfo builder;
            lock (builders)
            {
                return connectionString != null && builders.TryGetValue(connectionString, out builder) ? builder : null;
            }
        }

        public void ClearPool(string connectionString)
        {
            lock (builders)
            {
                if (connectionString != null)
                {
                    builders.Remove(connectionString);
                }
            }
        }

        public void ClearAll()
        {
            lock (builders)
            {
                builders.Clear();
            }
        }

        public void RegisterFunction(IFunction function)
        {
            lock (functions)
            {
                functions.Add(function);
            }
        }
    }
}
