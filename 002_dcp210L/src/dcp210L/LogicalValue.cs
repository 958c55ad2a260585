/*
 * Three-state logical constant with shared true, false and unknown instances. M and o combine two
 * values by testing Equals against those instances, and rB builds a fresh instance with the same
 * state.
 */
using System;
using dcp210R;

namespace dcp210L
{
    internal class LogicalValue : LiteralValue
    {
        public static LogicalValue bnq = new LogicalValue(true);
        public static LogicalValue X = new LogicalValue(false);
        public static LogicalValue p = new LogicalValue();
        /// <summary>
        /// True when either side equals true, false only when both equal false, and otherwise
        /// unknown; for example, false with unknown gives unknown.
        /// </summary>
        public static LogicalValue M(IExpressionValue left, IExpressionValue right)
        {
            LogicalValue result;
            if (left.Equals(LogicalValue.bnq) || right.Equals(LogicalValue.bnq))
            {
                result = LogicalValue.bnq;
            }
            else
            {
                if (left.Equals(LogicalValue.X) && right.Equals(LogicalValue.X))
                {
                    result = LogicalValue.X;
                }
                else
                {
                    result = LogicalValue.p;
                }
            }
            return result;
        }
        /// <summary>
        /// True only when both sides equal true. Any side equal to false gives false, and the rest
        /// give unknown, so true with unknown gives unknown.
        /// </summary>
        public static LogicalValue o(IExpressionValue left, IExpressionValue right)
        {
            LogicalValue result;
            if (left.Equals(LogicalValue.bnq) && right.Equals(LogicalValue.bnq))
            {
                result = LogicalValue.bnq;
            }
            else
            {
                if (!left.Equals(LogicalValue.X) && !right.Equals(LogicalValue.X))
                {
                    result = LogicalValue.p;
                }
                else
                {
                    result = LogicalValue.X;
                }
            }
            return result;
        }
        /// <summary>
        /// The unknown instance has a null value and null text, so ToString falls back to
        /// LiteralValue.j.
        /// </summary>
        private LogicalValue() : base(null, null)
        {
        }
        private LogicalValue(bool value) : base(value, value ? "true" : "false")
        {
        }
        public override string ToString()
        {
            object obj = TC();
            return (obj == null) ? LiteralValue.j.ToString() : base.ToString();
        }
        public override IExpressionValue rB()
        {
            object obj = TC();
            return (obj == null) ? new LogicalValue() : new LogicalValue((bool)obj);
        }
        public override int GetHashCode()
        {
            object obj = TC();
            return (obj == null) ? -2147483647 : ((bool)obj ? 2147483647 : 0);
        }
    }
}
