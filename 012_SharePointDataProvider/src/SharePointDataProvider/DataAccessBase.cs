using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// Base of the data-access monitors over a connection: the check made before each call (s,
    /// w), the retries left for a call that failed with a transient error (fb) and the reset made
    /// before such a retry (fo).
    /// </summary>
    internal abstract class DataAccessBase
    {
        private readonly IDataConnection connection;
        private int retriesLeft = 1;

        protected DataAccessBase(IDataConnection connection)
        {
            this.connection = connection;
        }

        public IDataConnection GetConnection()
        {
            return connection;
        }

        /// <summary>The check made before a call that reads (f) or writes (g).</summary>
        protected internal void s(AccessLevel level)
        {
        }

        /// <summary>The check made before Connect.</summary>
        protected internal void w()
        {
        }

        /// <summary>The retries left; each call uses one up, 0 when none is left.</summary>
        protected internal int fb()
        {
            return retriesLeft > 0 ? retriesLeft-- : 0;
        }

        /// <summary>The reset made before a retry.</summary>
        protected internal void fo()
        {
        }

        /// <summary>A connection setting.</summary>
        protected internal string E(string name)
        {
            return connection == null ? null : connection.GetConnectionProperty(name);
        }

        /// <summary>The check made before the next page is read.</summary>
        protected internal void E()
        {
            s(AccessLevel.f);
        }
    }
}
