namespace EvdeFen.Sql
{
    /// <summary>
    /// A constant in the select list, e.g. SELECT 1 AS one (or a server variable such as
    /// @@IDENTITY, kept as literal text).
    /// </summary>
    public class SqlConstantColumn : SqlColumn
    {
        public SqlConstantColumn(string alias, SqlExpression value)
            : base(null, null, alias)
        {
            valueExpr = value;
        }

        public SqlConstantColumn(SqlExpression value)
            : this(null, value)
        {
        }

        public override string GetColumnName()
        {
            return hasAlias ? alias : SqlBuilder.CreateBuilder().BuildExpression(valueExpr);
        }

        public override SqlExpression GetExpr()
        {
            return valueExpr;
        }

        public override bool IsEvaluatable()
        {
            return valueExpr.IsEvaluatable();
        }

        public override SqlValue Evaluate()
        {
            return valueExpr.Evaluate();
        }

        public override object Clone()
        {
            SqlConstantColumn copy = new SqlConstantColumn(null, null);
            copy.Copy(this);
            return copy;
        }
    }
}
