namespace EvdeFen.Sql
{
    /// <summary>
    /// What a function is evaluated against: the connection it runs on.
    /// </summary>
    public class FunctionEvaluationContext
    {
        private readonly IDataConnection connection;

        public FunctionEvaluationContext(IDataConnection connection)
        {
            this.connection = connection;
        }

        public IDataConnection GetConnection()
        {
            return connection;
        }
    }
}
