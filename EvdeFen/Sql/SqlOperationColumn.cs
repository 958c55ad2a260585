namespace EvdeFen.Sql
{
    /// <summary>
    /// An operation expression standing in the select list.
    /// </summary>
    public class SqlOperationColumn : SqlColumn
    {
        private SqlOperationExpression expr;

        public SqlOperationColumn(SqlOperationExpression expr)
            : this(expr, null)
        {
        }

        public SqlOperationColumn(SqlOperationExpression expr, string alias)
            : base(null, null, alias)
        {
            this.expr = expr;
        }

        public override string GetColumnName()
        {
            // Without an alias the name is the expression written back as SQL, so it follows
            // whatever text the builder produces.
            return hasAlias ? alias : SqlBuilder.CreateBuilder().BuildExpression(expr);
        }

        public override SqlExpression GetExpr()
        {
            return expr;
        }

        public override bool IsEvaluatable()
        {
            return expr.IsEvaluatable();
        }

        public override SqlValue Evaluate()
        {
            return expr.Evaluate();
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            // The visitor sees the column before any operand of its expression.
            visitor.Visit(this);
            expr.Accept(visitor);
        }

        public override object Clone()
        {
            // The expression is replaced by its own clone, so the copy and this column never share
            // an operand tree.
            SqlOperationColumn copy = new SqlOperationColumn(null);
            copy.Copy(this);
            copy.expr = (SqlOperationExpression)expr.Clone();
            return copy;
        }
    }
}
