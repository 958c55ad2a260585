using EvdeFen.Sql;

namespace SharePointConnector
{
    /// <summary>
    /// One statement run on a core connection: its query, parameters and timeout.
    /// </summary>
    internal class DataStatement : IDataStatement
    {
        private readonly IDataConnection connection;
        private SQLQuery query;
        private QueryParameterCollection parameters;
        private int timeout;
        private bool passThrough;
        private bool disableThreading;

        public DataStatement(IDataConnection connection, SQLQuery query)
        {
            this.connection = connection;
            this.query = query;
        }

        public IDataConnection GetConnection() { return connection; }
        public string GetUserStatementId() { return query == null ? null : query.GetUserStatementId(); }
        public int GetTimeout() { return timeout; }
        public void SetTimeout(int value) { timeout = value; }
        public bool GetQueryPassThrough() { return passThrough; }
        public void SetQueryPassThrough(bool value) { passThrough = value; }
        public SQLQuery GetQuery() { return query; }
        public void SetQuery(SQLQuery value) { query = value; }
        public QueryParameterCollection GetQueryParameters() { return parameters; }
        public void SetQueryParameters(QueryParameterCollection value) { parameters = value; }
        public void Close() { }
        public void SetDisableThreading(bool value) { disableThreading = value; }
        public bool GetDisableThreading() { return disableThreading; }
    }
}
