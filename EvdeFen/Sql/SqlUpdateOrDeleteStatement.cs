namespace EvdeFen.Sql
{
    /// <summary>
    /// What UPDATE and DELETE share: a target table and a WHERE.
    /// </summary>
    public abstract class SqlUpdateOrDeleteStatement : SqlStatement
    {
        protected SqlUpdateOrDeleteStatement(Dialect dialectProcessor)
            : base(dialectProcessor)
        {
        }
    }
}
