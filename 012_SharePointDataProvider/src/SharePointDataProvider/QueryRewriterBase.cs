using System;
using System.Globalization;
using System.Text;
using EvdeFen.Script;
using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// Turns a SELECT into the query options of the REST request: WHERE into $filter (column
    /// comparisons, LIKE 'x%' as startswith, LIKE '%x%' as substringof, IS [NOT] NULL, AND, OR),
    /// ORDER BY into $orderby and LIMIT into $top. A WHERE clause it cannot send is kept for the
    /// client (ClientMatches). Not 003's class of the same name: that one rewrites SQL trees.
    /// </summary>
    internal abstract class QueryRewriterBase
    {
        /// <summary>How an expression was rewritten.</summary>
        internal enum RewriteResult
        {
            Supported,
            Unsupported
        }

        /// <summary>Whether the request may ask for all fields.</summary>
        protected internal bool V;
        /// <summary>The expand option ("ExpandAll" for lists).</summary>
        protected internal string f;
        /// <summary>Whether the WHERE clause stays with the client (ClientMatches) instead of going as $filter.</summary>
        protected internal bool keepCriteria;
        private string filter;
        private string orderBy;
        /// <summary>
        /// -1 means no $top; a null filter or orderBy means that option is left out.
        /// </summary>
        private int top = -1;
        private SqlExpression clientCriteria;

        public virtual void ApplyQueryOptions(SqlQueryStatement statement)
        {
            SqlExpression criteria = statement.GetCriteria();
            if (criteria != null)
            {
                CamlBuilder query = new CamlBuilder();
                // The WHERE clause goes whole or not at all: one unsupported part leaves all of it
                // to ClientMatches, and the partly written builder is dropped.
                if (!keepCriteria && RewriteExpression(query, null, criteria, false, null, null) == RewriteResult.Supported)
                {
                    filter = query.ToString();
                }
                else
                {
                    clientCriteria = criteria;
                }
            }
            SqlCollection<SqlOrderSpec> order = statement.GetOrderBy();
            StringBuilder orderText = new StringBuilder();
            for (int i = 0; order != null && i < order.Size(); i++)
            {
                SqlColumn column = order.Get(i).GetExpr() as SqlColumn;
                // One ORDER BY term that is not a plain column drops the whole $orderby, so rows
                // come back unordered rather than ordered by the leading terms only.
                if (column == null)
                {
                    orderText.Length = 0;
                    break;
                }
                // For example, ORDER BY a, b DESC gives "a,b desc".
                orderText.Append(orderText.Length == 0 ? "" : ",").Append(column.GetColumnName()).Append(order.Get(i).GetOrder() == SortOrder.Desc ? " desc" : "");
            }
            orderBy = orderText.Length == 0 ? null : orderText.ToString();
            // $top is sent only when the whole WHERE went to the server. Otherwise the server
            // would cut rows before the client filter and matches would be lost. A LIMIT of 0 or
            // less sends no $top.
            if (clientCriteria == null && statement.GetLimit() > 0)
            {
                top = statement.GetLimit();
            }
        }

        /// <summary>The query string of the options ("$filter=...&amp;$orderby=...&amp;$top=n"), or "".</summary>
        internal string BuildQueryString()
        {
            StringBuilder text = new StringBuilder();
            Append(text, "$filter", filter);
            Append(text, "$orderby", orderBy);
            Append(text, "$top", top > 0 ? top.ToString(CultureInfo.InvariantCulture) : null);
            return text.ToString();
        }

        private static void Append(StringBuilder text, string name, string value)
        {
            if (value != null)
            {
                // Only the value is escaped; for example "a eq 1" gives "$filter=a%20eq%201".
                text.Append(text.Length == 0 ? "" : "&").Append(name).Append('=').Append(Uri.EscapeDataString(value));
            }
        }

        protected internal virtual RewriteResult RewriteExpression(CamlBuilder theQuery, CamlBuilder rawQuery, SqlExpression currentExpression, bool option, StringMap<string, string> values, string builder)
        {
            SqlCondition condition = currentExpression as SqlCondition;
            if (condition != null)
            {
                CamlBuilder left = new CamlBuilder();
                CamlBuilder right = new CamlBuilder();
                // Both sides must be rewritable, or the whole condition is unsupported. The
                // parentheses keep precedence, as in "(a eq 1 or b eq 2)".
                if (RewriteExpression(left, rawQuery, condition.GetLeft(), option, values, builder) != RewriteResult.Supported || RewriteExpression(right, rawQuery, condition.GetRight(), option, values, builder) != RewriteResult.Supported)
                {
                    return RewriteResult.Unsupported;
                }
                theQuery.JJ("(").JJ(left.ToString()).JJ(condition.GetLogicOp() == SqlLogicalOperator.Or ? " or " : " and ").JJ(right.ToString()).JJ(")");
                return RewriteResult.Supported;
            }
            SqlCriteria criteria = currentExpression as SqlCriteria;
            SqlColumn column = criteria == null ? null : criteria.GetLeft() as SqlColumn;
            // Only a plain column on the left is sent. A NOT, a value on the left or any other
            // expression ends here as unsupported.
            if (column == null || !(column is SqlGeneralColumn))
            {
                return RewriteResult.Unsupported;
            }
            string name = column.GetColumnName();
            ComparisonType op = criteria.GetOperator();
            if (op == ComparisonType.IS_NULL || op == ComparisonType.IS_NOT_NULL)
            {
                theQuery.JJ(name).JJ(op == ComparisonType.IS_NULL ? " eq null" : " ne null");
                return RewriteResult.Supported;
            }
            SqlValueExpression valueExpression = criteria.GetRight() as SqlValueExpression;
            if (valueExpression == null)
            {
                return RewriteResult.Unsupported;
            }
            SqlValue value = valueExpression.Evaluate();
            if (op == ComparisonType.LIKE)
            {
                string pattern = value.GetValueAsString(null) ?? "";
                string inner = pattern.Trim('%');
                // Trim removes '%' only at the ends, so any '_', or any '%' inside the text,
                // cannot be sent.
                if (inner.IndexOfAny(new[] { '%', '_' }) >= 0)
                {
                    return RewriteResult.Unsupported;
                }
                // For example, '%ab%' gives substringof('ab',Title). A lone '%' fails every branch
                // here and is left to the client.
                if (pattern.StartsWith("%") && pattern.EndsWith("%") && pattern.Length > 1)
                {
                    theQuery.JJ("substringof(").JJ(Literal(new SqlValue(SqlValueType.STRING, inner))).JJ(",").JJ(name).JJ(")");
                }
                else if (pattern.EndsWith("%") && !pattern.StartsWith("%"))
                {
                    // For example, 'ab%' gives startswith(Title,'ab'). A pattern with '%' only at
                    // the start, like '%ab', is unsupported.
                    theQuery.JJ("startswith(").JJ(name).JJ(",").JJ(Literal(new SqlValue(SqlValueType.STRING, inner))).JJ(")");
                }
                else if (pattern.IndexOf('%') < 0)
                {
                    // Without '%', LIKE is plain equality on the original value.
                    theQuery.JJ(name).JJ(" eq ").JJ(Literal(value));
                }
                else
                {
                    return RewriteResult.Unsupported;
                }
                return RewriteResult.Supported;
            }
            // Any other operator is unsupported and leaves the clause to the client.
            string odataOp = ODataOperator(op);
            if (odataOp == null)
            {
                return RewriteResult.Unsupported;
            }
            theQuery.JJ(name).JJ(" ").JJ(odataOp).JJ(" ").JJ(Literal(value));
            return RewriteResult.Supported;
        }

        private static string ODataOperator(ComparisonType op)
        {
            switch (op)
            {
                case ComparisonType.EQUAL: return "eq";
                case ComparisonType.NOT_EQUAL: return "ne";
                case ComparisonType.BIGGER: return "gt";
                case ComparisonType.BIGGER_EQUAL: return "ge";
                case ComparisonType.SMALLER: return "lt";
                case ComparisonType.SMALLER_EQUAL: return "le";
            }
            return null;
        }

        /// <summary>The value as an OData literal: numbers and booleans plain, dates as
        /// datetime'...', text quoted with its quotes doubled.</summary>
        private static string Literal(SqlValue value)
        {
            if (value.IsNull())
            {
                return "null";
            }
            switch (value.GetValueType())
            {
                case SqlValueType.NUMBER:
                case SqlValueType.INT:
                    // The invariant culture keeps '.' as the decimal point whatever the thread's
                    // culture.
                    return value.GetValueAsString(null, CultureInfo.InvariantCulture);
                case SqlValueType.BOOLEAN:
                    return value.GetValueAsBool() ? "true" : "false";
                case SqlValueType.DATETIME:
                    // Only seconds are sent; fractions of a second and time zone are dropped.
                    return "datetime'" + value.GetValueAsDate().ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture) + "'";
            }
            // For example, O'Brien gives 'O''Brien'.
            return "'" + (value.GetValueAsString(null) ?? "").Replace("'", "''") + "'";
        }

        /// <summary>Whether the row meets the WHERE clause that could not be sent (true when all
        /// of it was sent).</summary>
        internal bool ClientMatches(ScriptItem row)
        {
            return clientCriteria == null || Matches(clientCriteria, row);
        }

        private static bool Matches(SqlExpression expression, ScriptItem row)
        {
            SqlCondition condition = expression as SqlCondition;
            if (condition != null)
            {
                return condition.GetLogicOp() == SqlLogicalOperator.Or
                    ? Matches(condition.GetLeft(), row) || Matches(condition.GetRight(), row)
                    : Matches(condition.GetLeft(), row) && Matches(condition.GetRight(), row);
            }
            SqlConditionNot not = expression as SqlConditionNot;
            if (not != null)
            {
                return !Matches(not.GetCondition(), row);
            }
            SqlCriteria criteria = expression as SqlCriteria;
            SqlColumn column = criteria == null ? null : criteria.GetLeft() as SqlColumn;
            // A criterion with no column on the left never excludes a row.
            if (column == null)
            {
                return true;
            }
            string actual = row.GetAttr(column.GetColumnName());
            switch (criteria.GetOperator())
            {
                case ComparisonType.IS_NULL: return actual == null;
                case ComparisonType.IS_NOT_NULL: return actual != null;
            }
            SqlValueExpression valueExpression = criteria.GetRight() as SqlValueExpression;
            // A row lacking the attribute fails every comparison, NOT_EQUAL included; under a NOT
            // it therefore passes.
            if (valueExpression == null || actual == null)
            {
                return false;
            }
            SqlValue value = valueExpression.Evaluate();
            if (criteria.GetOperator() == ComparisonType.LIKE)
            {
                // The pattern becomes an anchored regex; Regex.Escape leaves '%' and '_' alone, so
                // 'a%b_' gives ^a.*b.$. The match ignores case, and '%' can span newlines.
                string pattern = "^" + System.Text.RegularExpressions.Regex.Escape(value.GetValueAsString(null) ?? "").Replace("%", ".*").Replace("_", ".") + "$";
                return System.Text.RegularExpressions.Regex.IsMatch(actual, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            }
            int compared;
            double left;
            double right;
            // When both sides parse as numbers, they compare numerically, so "10" > "9"; otherwise
            // they compare as ordinal text, ignoring case.
            if (double.TryParse(actual, NumberStyles.Float, CultureInfo.InvariantCulture, out left) && double.TryParse(value.GetValueAsString(null, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out right))
            {
                compared = left.CompareTo(right);
            }
            else
            {
                compared = string.Compare(actual, value.GetValueAsString(null), StringComparison.OrdinalIgnoreCase);
            }
            switch (criteria.GetOperator())
            {
                case ComparisonType.EQUAL: return compared == 0;
                case ComparisonType.NOT_EQUAL: return compared != 0;
                case ComparisonType.BIGGER: return compared > 0;
                case ComparisonType.BIGGER_EQUAL: return compared >= 0;
                case ComparisonType.SMALLER: return compared < 0;
                case ComparisonType.SMALLER_EQUAL: return compared <= 0;
            }
            // Operators not listed never match.
            return false;
        }
    }
}
