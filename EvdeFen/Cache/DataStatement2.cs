using EvdeFen.Sql;

namespace EvdeFen.Cache
{
    /// <summary>
    /// A statement of a cache database's data access: the query, its parameters and timeout.
    /// The data access runs it; closing it holds nothing to free. One copy for the parts whose data
    /// access hands out a plain statement (010, 013 and the cache databases).
    /// </summary>
    public class DataStatement2 : IDataStatement
    {
        private readonly IDataConnection connection;
        private SQLQuery query;
        private QueryParameterCollection parameters;
        private int timeout;
        private bool passThrough;
        private bool disableThreading;

        public DataStatement2(IDataConnection connection, SQLQuery query)
        {
            this.connection = connection;
            this.query = query;
        }

        public IDataConnection GetConnection() { return connection; }
        public string GetUserStatementId() { return query == null ? null : query.GetUserStatementId(); }
        public int GetTimeout() { return timeout; }
        public void SetTimeout(int timeout) { this.timeout = timeout; }
        public bool GetQueryPassThrough() { return passThrough; }
        public void SetQueryPassThrough(bool passThrough) { this.passThrough = passThrough; }
        public SQLQuery GetQuery() { return query; }
        public void SetQuery(SQLQuery query) { this.query = query; }
        public QueryParameterCollection GetQueryParameters() { return parameters; }
        public void SetQueryParameters(QueryParameterCollection parameters) { this.parameters = parameters; }
        public void Close() { }
        public void SetDisableThreading(bool disableThreading) { this.disableThreading = disableThreading; }
        public bool GetDisableThreading() { return disableThreading; }
    }
}
