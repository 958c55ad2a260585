using System;

namespace EvdeFen.Sql
{
    /// <summary>
    /// CASE [operand] WHEN x THEN y ... [ELSE z] END. Without an operand each WHEN is a
    /// condition; with one, each WHEN is a value compared to it. It can stand in the select list,
    /// so it is a column whose name is its alias.
    /// </summary>
    public class SqlCaseExpression : SqlColumn
    {
        private SqlExpression operand;
        private SqlCollection<SqlExpression> whens;
        private SqlCollection<SqlExpression> thens;
        private SqlExpression elseExpr;

        public SqlCaseExpression(SqlExpression operand, SqlCollection<SqlExpression> whens, SqlCollection<SqlExpression> thens, SqlExpression elseExpr)
            : base(null, null, null)
        {
            this.operand = operand;
            this.whens = whens ?? new SqlCollection<SqlExpression>();
            this.thens = thens ?? new SqlCollection<SqlExpression>();
            this.elseExpr = elseExpr;
        }

        public SqlExpression GetOperand()
        {
            return operand;
        }

        public SqlCollection<SqlExpression> GetWhenExpressions()
        {
            return whens;
        }

        public SqlCollection<SqlExpression> GetThenExpressions()
        {
            return thens;
        }

        public SqlExpression GetElseExpression()
        {
            return elseExpr;
        }

        public override string GetColumnName()
        {
            return hasAlias ? alias : SqlBuilder.CreateBuilder().BuildExpression(this);
        }

        public override bool IsEvaluatable()
        {
            if (operand != null && !operand.IsEvaluatable())
            {
                return false;
            }
            foreach (SqlExpression when in whens)
            {
                if (!when.IsEvaluatable())
                {
                    return false;
                }
            }
            foreach (SqlExpression then in thens)
            {
                if (!then.IsEvaluatable())
                {
                    return false;
                }
            }
            return elseExpr == null || elseExpr.IsEvaluatable();
        }

        /// <summary>
        /// The THEN of the first WHEN that holds (equals the operand, or is true), else the ELSE
        /// value, else NULL.
        /// </summary>
        public override SqlValue Evaluate()
        {
            SqlValue subject = operand == null ? null : operand.Evaluate();
            for (int i = 0; i < whens.Size(); i++)
            {
                SqlValue when = whens.Get(i).Evaluate();
                bool holds = subject == null ? when.GetValueAsBool() : !subject.IsNull() && !when.IsNull() && SqlCriteria.Compare(subject, when) == 0;
                if (holds)
                {
                    return thens.Get(i).Evaluate();
                }
            }
            return elseExpr == null ? SqlValue.GetNullValueInstance() : elseExpr.Evaluate();
        }

        public override object Clone()
        {
            SqlCaseExpression copy = new SqlCaseExpression(
                operand == null ? null : (SqlExpression)operand.Clone(),
                (SqlCollection<SqlExpression>)whens.Clone(),
                (SqlCollection<SqlExpression>)thens.Clone(),
                elseExpr == null ? null : (SqlExpression)elseExpr.Clone());
            copy.SetAlias(hasAlias ? alias : null);
            return copy;
        }
    }
}
