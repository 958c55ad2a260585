namespace EvdeFen.Sql
{
    /// <summary>
    /// A scalar sub-query in the select list.
    /// </summary>
    public class SqlSubQueryColumn : SqlColumn
    {
        private SqlSubQueryExpression expr;

        public SqlSubQueryColumn(SqlSubQueryExpression expr, string alias)
            : base(null, null, alias)
        {
            this.expr = expr;
        }

        public override string GetColumnName()
        {
            // Without an alias, the name is the sub-query's SQL text, rebuilt on every call.
            return hasAlias ? alias : SqlBuilder.CreateBuilder().BuildExpression(expr);
        }

        public override SqlExpression GetExpr()
        {
            return expr;
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            visitor.Visit(this);
            expr.Accept(visitor);
        }

        public override object Clone()
        {
            // The expression is cloned after Copy, so the new column never shares its sub-query
            // with this one.
            SqlSubQueryColumn copy = new SqlSubQueryColumn(null, null);
            copy.Copy(this);
            copy.expr = (SqlSubQueryExpression)expr.Clone();
            return copy;
        }
    }
}
