using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ConnectorMetadata
{
    /// <summary>
    /// Evaluates the parts of a statement the workbook reader leaves to the engine: WHERE
    /// conditions and column expressions over a row whose values are read by column name.
    /// Numbers compare as numbers, other text without case.
    /// </summary>
    internal static class RowFilter
    {
        public static bool Matches(SqlExpression condition, Func<string, string> valueOf)
        {
            // No condition matches every row.
            if (condition == null) return true;
            if (condition is SqlCondition)
            {
                SqlCondition node = (SqlCondition)condition;
                // Or short-circuits; any other logical operator is treated as And.
                if (node.GetLogicOp() == SqlLogicalOperator.Or) return Matches(node.GetLeft(), valueOf) || Matches(node.GetRight(), valueOf);
                return Matches(node.GetLeft(), valueOf) && Matches(node.GetRight(), valueOf);
            }
            if (condition is SqlConditionNot) return !Matches(((SqlConditionNot)condition).GetCondition(), valueOf);
            if (condition is SqlCriteria)
            {
                SqlCriteria criteria = (SqlCriteria)condition;
                string left = Value(criteria.GetLeft(), valueOf);
                // A missing right side gives null, which IS and IS NOT read as NULL.
                string right = criteria.GetRight() == null ? null : Value(criteria.GetRight(), valueOf);
                switch (criteria.GetOperator())
                {
                    // Ordered comparisons and NOT_EQUAL are false when either side is null.
                    case ComparisonType.EQUAL: return left != null && right != null && Compare(left, right) == 0;
                    case ComparisonType.NOT_EQUAL: return left != null && right != null && Compare(left, right) != 0;
                    case ComparisonType.BIGGER: return left != null && right != null && Compare(left, right) > 0;
                    case ComparisonType.BIGGER_EQUAL: return left != null && right != null && Compare(left, right) >= 0;
                    case ComparisonType.SMALLER: return left != null && right != null && Compare(left, right) < 0;
                    case ComparisonType.SMALLER_EQUAL: return left != null && right != null && Compare(left, right) <= 0;
                    // Empty text counts as null here: IS NULL holds for null or "", and otherwise
                    // both sides must agree on emptiness and compare equal.
                    case ComparisonType.IS: return string.IsNullOrEmpty(left) == string.IsNullOrEmpty(right) && (right == null || Compare(left, right) == 0);
                    // IS NOT NULL holds for any non-empty value; otherwise a null left side is
                    // compared as "".
                    case ComparisonType.IS_NOT: return right == null ? !string.IsNullOrEmpty(left) : Compare(left ?? "", right) != 0;
                    case ComparisonType.LIKE: return left != null && right != null && Like(left, right);
                }
                // Any other operator throws rather than silently matching.
                throw new ExcelFastException("QueryException", "The operator " + criteria.GetOperatorAsString() + " is not supported in the WHERE clause.");
            }
            SqlValue value = condition.Evaluate();
            // Other nodes are evaluated on their own; a null result counts as false.
            return value != null && !value.IsNull() && value.GetValueAsBool();
        }

        /// <summary>The text of an expression over the row: a column's value, a constant, or arithmetic on them.</summary>
        public static string Value(SqlExpression expression, Func<string, string> valueOf)
        {
            if (expression == null) return null;
            if (expression is SqlValueExpression)
            {
                SqlValue value = ((SqlValueExpression)expression).GetValue();
                return value == null || value.IsNull() ? null : value.GetValueAsString();
            }
            if (expression is SqlOperationExpression)
            {
                SqlOperationExpression operation = (SqlOperationExpression)expression;
                string left = Value(operation.GetLeft(), valueOf);
                string right = Value(operation.GetRight(), valueOf);
                // Null on either side makes the whole result null.
                if (left == null || right == null) return null;
                if (operation.GetOperator() == SqlOperationType.CONCAT) return left + right;
                double a, b;
                // When either side is not a number, PLUS concatenates, e.g. "a" + 1 gives "a1";
                // other operators throw.
                if (!TryNumber(left, out a) || !TryNumber(right, out b))
                {
                    if (operation.GetOperator() == SqlOperationType.PLUS) return left + right;
                    throw new ExcelFastException("QueryException", "The values [" + left + "] and [" + right + "] are not numbers.");
                }
                double result;
                switch (operation.GetOperator())
                {
                    case SqlOperationType.PLUS: result = a + b; break;
                    case SqlOperationType.MINUS: result = a - b; break;
                    case SqlOperationType.MULTIPLY: result = a * b; break;
                    // Division follows double rules: 1/0 gives "Infinity", 0/0 gives "NaN".
                    case SqlOperationType.DIVIDE: result = a / b; break;
                    case SqlOperationType.MODULUS: result = a % b; break;
                    default: throw new ExcelFastException("QueryException", "The operator " + operation.GetOperator() + " is not supported.");
                }
                // "R" keeps round-trip digits, so 0.1 + 0.2 gives "0.30000000000000004".
                return result.ToString("R", CultureInfo.InvariantCulture);
            }
            // A plain column takes its value by name from the row.
            if (expression is SqlGeneralColumn) return valueOf(((SqlColumn)expression).GetColumnName());
            // A column standing for an expression is evaluated through it; the self check stops
            // endless recursion.
            if (expression is SqlColumn && ((SqlColumn)expression).GetExpr() != null && ((SqlColumn)expression).GetExpr() != expression)
            {
                return Value(((SqlColumn)expression).GetExpr(), valueOf);
            }
            SqlValue evaluated = expression.Evaluate();
            return evaluated == null || evaluated.IsNull() ? null : evaluated.GetValueAsString();
        }

        public static int Compare(string a, string b)
        {
            double x, y;
            // Two numbers compare by value, so "10" is greater than "9"; as text "10" would sort
            // first.
            if (TryNumber(a, out x) && TryNumber(b, out y)) return x.CompareTo(y);
            return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static bool TryNumber(string text, out double value)
        {
            // Invariant culture: "1.5" and "1e3" parse, "1,5" does not.
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>SQL LIKE: % any run, _ one character, without case.</summary>
        private static bool Like(string value, string pattern)
        {
            // Escape first so other regex characters match literally; Escape leaves % and _ alone,
            // so they survive to be replaced.
            string expression = "^" + Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$";
            // The anchors make it a whole-value match; Singleline lets % span line breaks.
            return Regex.IsMatch(value, expression, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }
    }
}
