using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The statement an operation runs for ("statement"): its connection, timeout, query, its
    /// parameters and whether the query goes to the service as written (QueryPassthrough).
    /// </summary>
    internal class DataStatementInfo : IDataStatement
    {
        private readonly IDataConnection connection;
        /// <summary>
        /// Used until SetTimeout is called.
        /// </summary>
        private int timeout = 60;
        private bool passThrough;
        private bool disableThreading;
        /// <summary>
        /// Query and parameters stay null until set.
        /// </summary>
        private SQLQuery query;
        private QueryParameterCollection parameters;

        public DataStatementInfo(IDataConnection connection)
        {
            this.connection = connection;
        }

        public IDataConnection GetConnection() { return connection; }

        /// <summary>
        /// No user statement id is ever given.
        /// </summary>
        public string GetUserStatementId() { return null; }

        public int GetTimeout() { return timeout; }

        public void SetTimeout(int value) { timeout = value; }

        public bool GetQueryPassThrough() { return passThrough; }

        public void SetQueryPassThrough(bool value) { passThrough = value; }

        public SQLQuery GetQuery() { return query; }

        public void SetQuery(SQLQuery value) { query = value; }

        public QueryParameterCollection GetQueryParameters() { return parameters; }

        public void SetQueryParameters(QueryParameterCollection value) { parameters = value; }

        /// <summary>
        /// Close does nothing; the connection is left open.
        /// </summary>
        public void Close() { }

        public void SetDisableThreading(bool value) { disableThreading = value; }

        public bool GetDisableThreading() { return disableThreading; }
    }
}
