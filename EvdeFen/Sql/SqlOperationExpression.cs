using System;
using System.Globalization;

namespace EvdeFen.Sql
{
    /// <summary>
    /// A binary arithmetic or concatenation: left op right.
    /// </summary>
    public class SqlOperationExpression : SqlExpression
    {
        private SqlOperationType operation;
        private SqlExpression left;
        private SqlExpression right;

        public SqlOperationExpression(SqlOperationType operation, SqlExpression left, SqlExpression right)
        {
            this.operation = operation;
            this.left = left;
            this.right = right;
        }

        public SqlOperationType GetOperator()
        {
            return operation;
        }

        public SqlExpression GetLeft()
        {
            return left;
        }

        public SqlExpression GetRight()
        {
            return right;
        }

        public override bool IsEvaluatable()
        {
            return left.IsEvaluatable() && right.IsEvaluatable();
        }

        /// <summary>
        /// Both operands are evaluated before the NULL check, so a failure on either side surfaces
        /// even when the other is NULL.
        /// </summary>
        public override SqlValue Evaluate()
        {
            SqlValue l = left.Evaluate();
            SqlValue r = right.Evaluate();
            // NULL on either side gives NULL for every operator, CONCAT included.
            if (l.IsNull() || r.IsNull())
            {
                return SqlValue.GetNullValueInstance();
            }
            if (operation == SqlOperationType.CONCAT)
            {
                // CONCAT joins the string forms and never parses them, so 1 CONCAT 2 gives the
                // STRING "12".
                return new SqlValue(SqlValueType.STRING, l.GetValueAsString() + r.GetValueAsString());
            }
            // Operands are read as decimal in the invariant culture: "1.5e2" reads as 150. Text
            // that is not a number throws FormatException, and a value outside decimal range
            // throws OverflowException.
            decimal a = decimal.Parse(l.GetValueAsString(), NumberStyles.Float, CultureInfo.InvariantCulture);
            decimal b = decimal.Parse(r.GetValueAsString(), NumberStyles.Float, CultureInfo.InvariantCulture);
            decimal result;
            switch (operation)
            {
                case SqlOperationType.PLUS: result = a + b; break;
                case SqlOperationType.MINUS: result = a - b; break;
                case SqlOperationType.MULTIPLY: result = a * b; break;
                // A zero divisor throws DivideByZeroException for both DIVIDE and MODULUS.
                case SqlOperationType.DIVIDE: result = a / b; break;
                case SqlOperationType.MODULUS: result = a % b; break;
                // Any other operator takes the bitwise AND of both values truncated to long: 6.7
                // and 3 give 6 & 3 = 2.
                default: result = (long)a & (long)b; break;
            }
            // The decimal keeps its scale in the text, so 0.5 + 1.00 is written "1.50".
            return new SqlValue(SqlValueType.NUMBER, result.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Only the operands are visited; the operation itself never reaches the visitor.
        /// </summary>
        public override void Accept(ISqlQueryVisitor visitor)
        {
            left.Accept(visitor);
            right.Accept(visitor);
        }

        public override object Clone()
        {
            return new SqlOperationExpression(operation, (SqlExpression)left.Clone(), (SqlExpression)right.Clone());
        }
    }
}
