using System.Data.Common;

namespace EvdeFen.Cache
{
    /// <summary>
    /// The connection a ConnectionHook hands a cache database (t) and whether the database owns
    /// it and closes it on disconnect (b).
    /// </summary>
    public class ConnectionHolder
    {
        public DbConnection t;
        public bool b = true;

        public ConnectionHolder(DbConnection connection)
        {
            t = connection;
        }
    }
}
