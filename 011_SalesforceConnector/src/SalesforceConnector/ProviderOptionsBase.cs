using System.Collections.Generic;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Named option sets of a provider (DbOptions.ProviderOptionsExtensionClass): Initialize adds
    /// them with M, GetOptionSetName picks the one the connection uses ("default" otherwise).
    /// </summary>
    internal class ProviderOptionsBase
    {
        private readonly Dictionary<string, DbOptionBuilder> sets = new Dictionary<string, DbOptionBuilder>(System.StringComparer.OrdinalIgnoreCase);
        private IDataConnection connection;

        public void SetConnection(IDataConnection value) { connection = value; }

        public IDataConnection GetConnection() { return connection; }

        /// <summary>Adds the option set under the name.</summary>
        protected internal void M(string name, DbOptionBuilder options) { sets[name] = options; }

        /// <summary>The option set the connection uses; null for the default set.</summary>
        public DbOptionBuilder GetOptions()
        {
            DbOptionBuilder options;
            return sets.TryGetValue(GetOptionSetName() ?? "default", out options) ? options : null;
        }

        public virtual void Initialize() { }

        protected internal virtual string GetOptionSetName() { return "default"; }
    }
}
