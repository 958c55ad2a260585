namespace EvdeFen.Sql
{
    /// <summary>
    /// What a formula is evaluated against: the connection it runs on.
    /// </summary>
    public class FormulaEvaluationContext
    {
        private readonly IDataConnection connection;

        public FormulaEvaluationContext(IDataConnection connection)
        {
            this.connection = connection;
        }

        public IDataConnection GetConnection()
        {
            return connection;
        }
    }
}
