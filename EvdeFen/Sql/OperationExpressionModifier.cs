namespace EvdeFen.Sql
{
    /// <summary>
    /// The OperationExpression normalization: arithmetic and concatenation on constants alone is
    /// worked out once (1 + 2 becomes 3, 'a' || 'b' becomes 'ab'), in the select list, the
    /// criteria and the values an UPDATE assigns. Parameters are left to be bound.
    /// </summary>
    public class OperationExpressionModifier : SqlModifier
    {
        protected override SqlExpression Visit(SqlExpression expr)
        {
            SqlExpression visited = base.Visit(expr);
            SqlOperationExpression operation = visited as SqlOperationExpression;
            if (operation == null || !IsConstant(operation.GetLeft()) || !IsConstant(operation.GetRight()))
            {
                return visited;
            }
            try
            {
                return new SqlValueExpression(operation.Evaluate());
            }
            catch (System.FormatException)
            {
                // Text in arithmetic: left for the source to judge.
                return visited;
            }
            catch (System.DivideByZeroException)
            {
                return visited;
            }
        }

        protected override SqlColumn Visit(SqlColumn column)
        {
            SqlColumn visited = base.Visit(column);
            SqlOperationColumn operation = visited as SqlOperationColumn;
            if (operation == null)
            {
                return visited;
            }
            SqlExpression folded = Visit(operation.GetExpr());
            if (ReferenceEquals(folded, operation.GetExpr()))
            {
                return visited;
            }
            string alias = operation.HasAlias() ? operation.GetAlias() : null;
            return folded is SqlOperationExpression
                ? new SqlOperationColumn((SqlOperationExpression)folded, alias)
                : (SqlColumn)new SqlConstantColumn(alias, folded);
        }

        private static bool IsConstant(SqlExpression expr)
        {
            SqlValueExpression value = expr as SqlValueExpression;
            return value != null && !value.IsParameter();
        }
    }
}
