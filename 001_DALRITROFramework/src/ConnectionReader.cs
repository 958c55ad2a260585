/*
 * Holds a database connection string, given directly or read from the SQLConnection setting, which
 * is null when unset or empty.
 */
namespace DALRITRO.Framework
{
    public class ConnectionReader : IReadConnection
    {
        public ConnectionReader(IReadConfig config)
        {
            this.ConnectionString = config.ReadConfigSetting<string>("SQLConnection", null);
        }

        public ConnectionReader(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; }
    }
}
