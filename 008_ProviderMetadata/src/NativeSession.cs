using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// The engine connection of the MySQL provider: its data access is a MySqlDataAccess that
    /// speaks the MySQL protocol to the server.
    /// </summary>
    internal class NativeSession : ExtendedConnection
    {
        public NativeSession(string edition) : base(edition)
        {
        }

        protected override IDataAccess CreateDataAccess()
        {
            return new MySqlDataAccess(this);
        }
    }
}
