using System;

namespace EvdeFen.Sql
{
    /// <summary>
    /// Base of every node that stands for a value: columns, constants, parameters, formulas,
    /// operations, sub-queries and conditions.
    /// </summary>
    public abstract class SqlExpression : ISqlCloneable, ISqlElement
    {
        protected SqlExpression()
        {
        }

        public virtual bool IsEvaluatable()
        {
            return false;
        }

        public virtual SqlValue Evaluate()
        {
            return SqlValue.GetNullValueInstance();
        }

        public abstract object Clone();

        protected virtual void Copy(SqlExpression obj)
        {
        }

        public virtual void Accept(ISqlQueryVisitor visitor)
        {
        }

        public override string ToString()
        {
            return SqlBuilder.CreateBuilder().BuildExpression(this);
        }
    }
}
