using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace EvdeFen.Sql
{
    /// <summary>
    /// One comparison: left op right. IN and NOT IN take a SqlExpressionList on the right; IS and
    /// IS NOT a null value; CUSTOM carries its operator text (BETWEEN, NOT BETWEEN, NOT LIKE...),
    /// BETWEEN with a two-item list. A criteria with only a left side is a bare boolean term.
    /// </summary>
    public class SqlCriteria : SqlConditionNode
    {
        private SqlExpression left;
        private ComparisonType op;
        private string customOp;
        private SqlExpression right;
        private SqlExpression escape;

        public SqlCriteria(SqlExpression left)
            : this(left, ComparisonType.NONE, null, null, null)
        {
        }

        public SqlCriteria(SqlExpression left, ComparisonType op, SqlExpression right)
            : this(left, op, null, right, null)
        {
        }

        public SqlCriteria(SqlExpression left, ComparisonType op, string customOp, SqlExpression right)
            : this(left, op, customOp, right, null)
        {
        }

        public SqlCriteria(SqlExpression left, ComparisonType op, string customOp, SqlExpression right, SqlExpression escape)
        {
            this.left = left;
            this.op = op;
            this.customOp = customOp;
            this.right = right;
            this.escape = escape;
        }

        public SqlExpression GetLeft()
        {
            return left;
        }

        public SqlExpression GetRight()
        {
            return right;
        }

        /// <summary>
        /// The column or function name on the left, or null when the left is another kind of
        /// expression.
        /// </summary>
        public string GetResolvedLeftName()
        {
            return NameOf(left);
        }

        public string GetResolvedRightName()
        {
            return NameOf(right);
        }

        private static string NameOf(SqlExpression expr)
        {
            SqlColumn column = expr as SqlColumn;
            // Only general and formula columns count as names. Any other expression, a wildcard
            // included, gives null, and so does a null expression, since both type tests fail on
            // it.
            return column is SqlGeneralColumn || column is SqlFormulaColumn ? column.GetColumnName() : null;
        }

        public ComparisonType GetOperator()
        {
            return op;
        }

        public string GetCustomOp()
        {
            return customOp;
        }

        public SqlExpression GetEscape()
        {
            return escape;
        }

        public bool IsRightParameter()
        {
            SqlValueExpression value = right as SqlValueExpression;
            return value != null && value.IsParameter();
        }

        public string GetOperatorAsString()
        {
            switch (op)
            {
                case ComparisonType.EQUAL: return "=";
                case ComparisonType.BIGGER_EQUAL: return ">=";
                case ComparisonType.BIGGER: return ">";
                case ComparisonType.SMALLER_EQUAL: return "<=";
                case ComparisonType.SMALLER: return "<";
                case ComparisonType.NOT_EQUAL: return "<>";
                case ComparisonType.IS_NOT: return "IS NOT";
                case ComparisonType.IS: return "IS";
                case ComparisonType.LIKE: return "LIKE";
                case ComparisonType.IN: return "IN";
                case ComparisonType.NOT_IN: return "NOT IN";
                case ComparisonType.CONTAINS: return "CONTAINS";
                case ComparisonType.CUSTOM: return customOp;
                default: return "";
            }
        }

        public override bool IsEvaluatable()
        {
            // A criteria with no right side is a bare boolean term, so only the left side matters.
            if (right == null)
            {
                return left.IsEvaluatable();
            }
            // For IN lists every item must be evaluatable as well as the left side.
            SqlExpressionList list = right as SqlExpressionList;
            if (list != null)
            {
                foreach (SqlExpression item in list.GetExprList())
                {
                    if (!item.IsEvaluatable())
                    {
                        return false;
                    }
                }
                return left.IsEvaluatable();
            }
            return left.IsEvaluatable() && right.IsEvaluatable();
        }

        public override SqlValue Evaluate()
        {
            return new SqlValue(SqlValueType.BOOLEAN, Test());
        }

        private bool Test()
        {
            SqlValue l = left.Evaluate();
            if (right == null)
            {
                // A bare term is true when its value reads as true.
                return l.GetValueAsBool();
            }
            switch (op)
            {
                // IS and IS NOT look only at the left value. The parser always puts a null value
                // on the right.
                case ComparisonType.IS:
                    return l.IsNull();
                case ComparisonType.IS_NOT:
                    return !l.IsNull();
                case ComparisonType.IN:
                case ComparisonType.NOT_IN:
                    // A NULL left matches no item, so IN gives false and NOT IN gives true. Every
                    // item is evaluated even after a match.
                    bool found = false;
                    // IN and NOT IN expect a SqlExpressionList on the right. Any other right side
                    // throws InvalidCastException here.
                    foreach (SqlExpression item in ((SqlExpressionList)right).GetExprList())
                    {
                        found |= !l.IsNull() && Compare(l, item.Evaluate()) == 0;
                    }
                    return op == ComparisonType.IN ? found : !found;
                case ComparisonType.LIKE:
                    return !l.IsNull() && Like(l.GetValueAsString(), right.Evaluate().GetValueAsString());
                case ComparisonType.CUSTOM:
                    // BETWEEN bounds are inclusive and are read as [low, high]. For example, 5
                    // BETWEEN 1 AND 5 is true. A list of fewer than two items throws
                    // IndexOutOfRangeException.
                    if (right is SqlExpressionList && customOp != null && customOp.ToUpperInvariant().EndsWith("BETWEEN"))
                    {
                        SqlExpression[] bounds = ((SqlExpressionList)right).GetExprList();
                        bool inside = Compare(l, bounds[0].Evaluate()) >= 0 && Compare(l, bounds[1].Evaluate()) <= 0;
                        // "NOT BETWEEN" is told apart from "BETWEEN" only by its leading NOT.
                        return customOp.ToUpperInvariant().StartsWith("NOT") ? !inside : inside;
                    }
                    if (string.Equals(customOp, "NOT LIKE", StringComparison.OrdinalIgnoreCase))
                    {
                        return !l.IsNull() && !Like(l.GetValueAsString(), right.Evaluate().GetValueAsString());
                    }
                    // Any other custom operator evaluates to false.
                    return false;
            }
            SqlValue r = right.Evaluate();
            // Any comparison with a NULL side is false, NOT_EQUAL included. NULL <> 1 gives false.
            if (l.IsNull() || r.IsNull())
            {
                return false;
            }
            int c = Compare(l, r);
            switch (op)
            {
                case ComparisonType.EQUAL: return c == 0;
                case ComparisonType.NOT_EQUAL: return c != 0;
                case ComparisonType.BIGGER: return c > 0;
                case ComparisonType.BIGGER_EQUAL: return c >= 0;
                case ComparisonType.SMALLER: return c < 0;
                case ComparisonType.SMALLER_EQUAL: return c <= 0;
                // CONTAINS is a case-insensitive substring test and does not use Compare.
                case ComparisonType.CONTAINS: return l.GetValueAsString().IndexOf(r.GetValueAsString(), StringComparison.OrdinalIgnoreCase) >= 0;
                default: return false;
            }
        }

        internal static int Compare(SqlValue l, SqlValue r)
        {
            decimal a, b;
            // Numbers are tried first, so "10" > "9" (10 vs 9) rather than the ordinal string
            // result. Float style accepts exponents, so "1e3" reads as 1000. A value that
            // overflows decimal fails TryParse and falls through.
            if (decimal.TryParse(l.GetValueAsString(), NumberStyles.Float, CultureInfo.InvariantCulture, out a)
                && decimal.TryParse(r.GetValueAsString(), NumberStyles.Float, CultureInfo.InvariantCulture, out b))
            {
                return a.CompareTo(b);
            }
            // Compares as dates when either side is DATETIME.
            if (l.GetValueType() == SqlValueType.DATETIME || r.GetValueType() == SqlValueType.DATETIME)
            {
                return l.GetValueAsDate().CompareTo(r.GetValueAsDate());
            }
            // The last resort is an ordinal, case-sensitive comparison. LIKE and CONTAINS, by
            // contrast, ignore case.
            return string.Compare(l.GetValueAsString(), r.GetValueAsString(), StringComparison.Ordinal);
        }

        private static bool Like(string text, string pattern)
        {
            // Regex.Escape runs first so regex metacharacters in the pattern match literally. It
            // leaves % and _ alone, so they are still there to replace: "a_b%" becomes "^a.b.*$".
            string regex = "^" + Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$";
            // Singleline lets % match across newlines, and IgnoreCase makes LIKE case-insensitive.
            return Regex.IsMatch(text, regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            visitor.Visit(this);
            left.Accept(visitor);
            if (right != null)
            {
                right.Accept(visitor);
            }
        }

        public override object Clone()
        {
            // Deep copy: the clone shares no expression nodes with this criteria.
            return new SqlCriteria((SqlExpression)left.Clone(), op, customOp, right == null ? null : (SqlExpression)right.Clone(), escape == null ? null : (SqlExpression)escape.Clone());
        }
    }
}
