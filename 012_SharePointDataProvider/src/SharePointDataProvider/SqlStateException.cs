namespace SharePointDataProvider
{
    /// <summary>
    /// An error with an SQL state ("07007": a required value is missing), a code and a message.
    /// </summary>
    internal class SqlStateException : ConnectorException
    {
        private readonly string sqlState;

        public SqlStateException(string sqlState, string code, string message) : base(code, message)
        {
            this.sqlState = sqlState;
        }

        public string GetSqlState()
        {
            return sqlState;
        }
    }
}
