/*
 * Represents an interval expression as a sign flag, a value expression, a start field and an
 * optional end field, all fixed at construction. It computes no value: IsEvaluatable reports false
 * and Evaluate returns the shared null value, so callers read the parts through the getters.
 */
using System;

namespace EvdeFen.Sql
{
    public sealed class SqlIntervalExpression : SqlExpression
    {
        private readonly bool _sign;

        private readonly SqlIntervalField _startField;
        private readonly SqlIntervalField _endField;

        private readonly SqlExpression _iv_str;

        public SqlIntervalExpression(bool sign, SqlExpression iv_value, SqlIntervalField start, SqlIntervalField end)
        {
            _sign = sign;
            _iv_str = iv_value;
            _startField = start;
            _endField = end;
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
            // Clone builds the copy through the constructor, since Copy does nothing here. The
            // value and start field are always cloned, and the end field only when present, so an
            // interval without an end field keeps none.
            SqlIntervalExpression copy = new SqlIntervalExpression(_sign, (SqlExpression)_iv_str.Clone(), (SqlIntervalField)_startField.Clone(), (_endField == null) ? null : (SqlIntervalField)_endField.Clone());
            return copy;
        }

        protected override void Copy(SqlExpression obj)
        {
        }

        public bool GetSign()
        {
            return _sign;
        }

        public SqlIntervalField GetEndField()
        {
            return _endField;
        }
        public SqlIntervalField GetStartField()
        {
            return _startField;
        }

        public SqlExpression GetIvValue()
        {
            return _iv_str;
        }
    }
}
