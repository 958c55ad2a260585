using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// Sets a schema's database options on its connection (DbOptions.ProviderOptionsExtensionClass).
    /// </summary>
    internal abstract class OptionsInitializerBase
    {
        private IDataConnection connection;
        private string schemaName;
        private DbOptionBuilder schemaOptions;

        public void SetDataConnection(IDataConnection dataConnection)
        {
            connection = dataConnection;
        }

        public IDataConnection GetDataConnection()
        {
            return connection;
        }

        public abstract void Initialize();

        protected internal virtual string GetDefaultSchema()
        {
            return null;
        }

        /// <summary>Keeps the options of the named schema.</summary>
        protected internal void u(string schema, DbOptionBuilder options)
        {
            schemaName = schema;
            schemaOptions = options;
        }
    }
}
