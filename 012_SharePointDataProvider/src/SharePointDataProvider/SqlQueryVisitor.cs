using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// The query evaluation the engine asks what of a statement the source runs (table, criteria,
    /// order) and what is left to the client.
    /// </summary>
    internal abstract class SqlQueryVisitor : IQueryEvaluation
    {
        /// <summary>The query being evaluated.</summary>
        protected internal SQLQuery U;
        /// <summary>The connection.</summary>
        protected internal IDataConnection bnq;
        private readonly ItemList<object> unsupported = new ItemList<object>();

        /// <summary>Marks the expression as one the client evaluates.</summary>
        protected internal void B(SqlExpression expression)
        {
            unsupported.Add(expression);
        }

        public IDataConnection GetConnection()
        {
            return bnq;
        }

        public void SetConnection(IDataConnection connection)
        {
            bnq = connection;
        }

        public virtual IQueryEvaluationResult CanExecute(SQLQuery query)
        {
            U = query;
            unsupported.Clear();
            SqlQueryStatement statement = query.GetQuery().GetStatement() as SqlQueryStatement;
            return statement == null ? null : EvaluateStatement(statement);
        }

        public virtual IQueryEvaluationResult CanExecuteCUD(SQLQuery query)
        {
            U = query;
            return null;
        }

        protected internal virtual bool CanPushOrder(SqlOrderSpec orderSpec)
        {
            return true;
        }

        protected internal virtual bool SkipExpression(SqlExpression expression)
        {
            return false;
        }

        protected internal virtual bool CanPushDown(SqlExpression expression)
        {
            return true;
        }

        protected internal virtual bool RejectSubexpression(SqlExpression expression)
        {
            return false;
        }

        protected internal virtual bool CanPushCriteria(SqlExpression expression)
        {
            return true;
        }

        protected internal virtual IQueryEvaluationResult EvaluateStatement(SqlQueryStatement statement)
        {
            return null;
        }

        protected internal virtual bool CanPushTable(SqlTable table)
        {
            return true;
        }
    }
}
