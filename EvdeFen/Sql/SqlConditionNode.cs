namespace EvdeFen.Sql
{
    /// <summary>
    /// Base of the WHERE, HAVING and ON trees: criteria joined by AND/OR, NOT, IN (query) and
    /// EXISTS nodes.
    /// </summary>
    public abstract class SqlConditionNode : SqlExpression
    {
        public override void Accept(ISqlQueryVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
