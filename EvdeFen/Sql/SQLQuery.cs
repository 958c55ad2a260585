namespace EvdeFen.Sql
{
    /// <summary>
    /// A parsed statement as handed to a data access: the parser, the kind of result expected,
    /// and the batch and statement ids it runs under.
    /// </summary>
    public class SQLQuery
    {
        private SqlParser query;
        private readonly int resultType;
        private readonly string batchId;
        private readonly string userStatementId;

        public SQLQuery(SqlParser query)
            : this(query, 0, null, null)
        {
        }

        public SQLQuery(SqlParser query, int resultType)
            : this(query, resultType, null, null)
        {
        }

        public SQLQuery(SqlParser query, int resultType, string batchId)
            : this(query, resultType, batchId, null)
        {
        }

        public SQLQuery(SqlParser query, int resultType, string batchId, string userStatementId)
        {
            this.query = query;
            this.resultType = resultType;
            this.batchId = batchId;
            this.userStatementId = userStatementId;
        }

        public SqlParser GetQuery()
        {
            return query;
        }

        public void SetQuery(SqlParser query)
        {
            this.query = query;
        }

        public int GetResultType()
        {
            return resultType;
        }

        public string GetBatchId()
        {
            return batchId;
        }

        private object settings;

        /// <summary>
        /// The result type given at construction: the caller's System.Data.CommandType number.
        /// </summary>
        public int GetCommandType()
        {
            return resultType;
        }

        public string GetQueryId()
        {
            return userStatementId;
        }

        public object GetSettings()
        {
            return settings;
        }

        public void SetSettings(object settings)
        {
            this.settings = settings;
        }

        public string GetUserStatementId()
        {
            return userStatementId;
        }

        public override string ToString()
        {
            return query == null ? "" : query.GetOriginal();
        }
    }
}
