using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// Runs one statement of a connection (here: the CACHE statements and cache transactions of
    /// CacheProvider).
    /// </summary>
    internal abstract class SqlStatementHandler
    {
        /// <summary>The connection.</summary>
        protected internal ConnectionInfo t;
        /// <summary>The parsed statement.</summary>
        protected internal SqlParser o;
        /// <summary>The statement's parameters.</summary>
        protected internal QueryParameterCollection b;
        /// <summary>Whether caching is enabled.</summary>
        protected internal bool bfi;
        /// <summary>The auto-commit batch size.</summary>
        protected internal int bfc;

        public virtual void ResetSettings(SqlParser parser)
        {
            o = parser;
        }

        public virtual void Initialize()
        {
        }

        public virtual void ReleaseBulkTransfer()
        {
        }

        protected internal virtual void ValidateCacheStatement()
        {
        }

        protected internal virtual void PrepareTransaction()
        {
        }

        protected internal virtual IResultSet ExecuteCacheStatement()
        {
            return null;
        }

        protected internal virtual IResultSet ProcessAfterExecute(IResultSet result)
        {
            return result;
        }
    }
}
