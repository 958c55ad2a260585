/*
 * Wraps a raw literal string as an expression that is not evaluated here: IsEvaluatable reports
 * false and Evaluate returns the shared null value, so the text is read through GetLiteralValue.
 */
using System;

namespace EvdeFen.Sql
{
    public class SqlLiteralExpression : SqlExpression
    {
        private readonly string _literalValue;

        public SqlLiteralExpression(string literalValue)
            : base()
        {
            _literalValue = literalValue;
        }

        public override bool IsEvaluatable()
        {
            bool hasEvaluatedVal = false;

            return hasEvaluatedVal;
        }

        public override SqlValue Evaluate()
        {
            SqlValue val = SqlValue.GetNullValueInstance();
            return val;
        }

        public override Object Clone()
        {
            // Sharing the string reference is enough, as .NET strings are immutable.
            Object copy = new SqlLiteralExpression(_literalValue);
            return copy;
        }

        protected override void Copy(SqlExpression obj)
        {
        }

        public string GetLiteralValue()
        {
            return _literalValue;
        }
    }
}
