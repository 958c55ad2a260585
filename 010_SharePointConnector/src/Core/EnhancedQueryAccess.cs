using System;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
    /// <summary>
    /// The layer the chain gains with SupportEnhancedSQL: the rows a SELECT read from the document
    /// are filtered by its WHERE clause, grouped by its GROUP BY columns with its aggregates
    /// (COUNT, SUM, AVG, MIN, MAX) worked out per group, made distinct and sorted by its ORDER BY
    /// here, as the documents apply none of them. The outer layer then applies OFFSET and LIMIT and
    /// picks the selected columns.
    /// </summary>
    internal class EnhancedQueryAccess : ProxyIDataAccess
    {
        public EnhancedQueryAccess(IDataConnection connection, IDataAccess next)
            : base(connection, next)
        {
        }

        public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior)
        {
            // The inner layers run first. Only an ItemResultSet from a SELECT is reshaped;
            // anything else passes through unchanged.
            IResultSet result = _next.ExecuteQuery(statement, commandParameters, behavior);
            SqlParser parser = statement.GetQuery().GetQuery();
            ItemResultSet items = result as ItemResultSet;
            SqlQueryStatement select = parser.GetStatementType() == StatementType.SELECT ? parser.GetSelect() : null;
            if (items == null || select == null)
            {
                return result;
            }
            // The rows are copied, so the inner result's list is left as it was.
            List<RSBItem> rows = new List<RSBItem>(items.Rows);
            ColumnInfo[] columns = items.GetMetadata();
            // The steps follow SQL order: WHERE before grouping, HAVING after it, then DISTINCT,
            // then ORDER BY. Moving HAVING before Group would find no aggregate values in the
            // rows.
            if (select.GetCriteria() != null)
            {
                rows = rows.FindAll(row => Test(select.GetCriteria(), row));
            }
            if (IsGrouped(select))
            {
                rows = Group(select, rows);
                if (select.GetHavingClause() != null)
                {
                    rows = rows.FindAll(row => Test(select.GetHavingClause(), row));
                }
            }
            if (select.IsDistinct())
            {
                rows = Distinct(select, rows);
            }
            Sort(select.GetOrderBy(), rows);
            return new ItemResultSet(rows, columns, -1);
        }

        /// <summary>
        /// The name a selected column's value is kept under in a row: an aggregate's alias (or its
        /// function name), else the column's name.
        /// </summary>
        internal static string KeyOf(SqlColumn column)
        {
            // COUNT(*) AS n is kept under "n". Without an alias, a formula's column name is its
            // function name, so the key is "COUNT".
            return column is SqlFormulaColumn && column.HasAlias() ? column.GetAlias() : column.GetColumnName();
        }

        private static bool IsGrouped(SqlQueryStatement select)
        {
            if (select.GetGroupBy() != null && select.GetGroupBy().Count > 0)
            {
                return true;
            }
            // An aggregate in the selected columns alone groups the whole input into one row. An
            // aggregate that appears only in HAVING does not start grouping.
            foreach (SqlColumn column in select.GetColumns())
            {
                if (column is SqlFormulaColumn && ((SqlFormulaColumn)column).IsAggregate())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Whether the row meets the condition: each compared column takes the row's value.</summary>
        private static bool Test(SqlExpression expression, RSBItem row)
        {
            if (expression is SqlCondition)
            {
                SqlCondition condition = (SqlCondition)expression;
                return condition.GetLogicOp() == SqlLogicalOperator.Or
                    ? Test(condition.GetLeft(), row) || Test(condition.GetRight(), row)
                    : Test(condition.GetLeft(), row) && Test(condition.GetRight(), row);
            }
            if (expression is SqlConditionNot)
            {
                return !Test(((SqlConditionNot)expression).GetCondition(), row);
            }
            SqlCriteria criteria = expression as SqlCriteria;
            if (criteria == null)
            {
                // Any other expression is evaluated without the row, so row values never reach it.
                return expression.Evaluate().GetValueAsBool();
            }
            // The criteria is rebuilt with row values in place of columns, keeping its operator,
            // custom operator and escape.
            return new SqlCriteria(RowValue(criteria.GetLeft(), row), criteria.GetOperator(), criteria.GetCustomOp(), RowValue(criteria.GetRight(), row), criteria.GetEscape()).Evaluate().GetValueAsBool();
        }

        private static SqlExpression RowValue(SqlExpression expression, RSBItem row)
        {
            SqlColumn column = expression as SqlColumn;
            if (column == null)
            {
                return expression;
            }
            // A non-aggregate formula is left as written and is not worked out against the row.
            if (column is SqlFormulaColumn && !((SqlFormulaColumn)column).IsAggregate())
            {
                return expression;
            }
            string value = row.GetAttr(KeyOf(column));
            // A missing attribute compares as SQL NULL; present values compare as text values.
            return new SqlValueExpression(value == null ? SqlValue.GetNullValueInstance() : new SqlValue(value));
        }

        /// <summary>
        /// One row per group (one group in all without GROUP BY): each selected column's value from
        /// the group's first row, each aggregate worked out over the group's rows.
        /// </summary>
        private static List<RSBItem> Group(SqlQueryStatement select, List<RSBItem> rows)
        {
            List<string> keys = new List<string>();
            Dictionary<string, List<RSBItem>> groups = new Dictionary<string, List<RSBItem>>();
            foreach (RSBItem row in rows)
            {
                List<string> parts = new List<string>();
                foreach (SqlExpression expression in select.GetGroupBy())
                {
                    SqlColumn column = expression as SqlColumn;
                    // An expression that is not a column adds the same empty part for every row,
                    // so it never splits a group.
                    parts.Add(column == null ? "" : "\u0001" + row.GetAttr(column.GetColumnName()));
                }
                string key = string.Join("\u0002", parts.ToArray());
                List<RSBItem> members;
                if (!groups.TryGetValue(key, out members))
                {
                    members = new List<RSBItem>();
                    groups[key] = members;
                    // Keys are kept in first-seen order, so groups come out in the order of their
                    // first row.
                    keys.Add(key);
                }
                members.Add(row);
            }
            // With no rows and no GROUP BY there is still one row, so COUNT(*) gives 0. With GROUP
            // BY, no rows give no groups.
            if (keys.Count == 0 && select.GetGroupBy().Count == 0)
            {
                keys.Add("");
                groups[""] = new List<RSBItem>();
            }
            // The aggregates of the selected columns and of the HAVING clause.
            List<SqlFormulaColumn> aggregates = new List<SqlFormulaColumn>();
            foreach (SqlColumn column in select.GetColumns())
            {
                CollectAggregates(column, aggregates);
            }
            // HAVING's aggregates are worked out too, so a condition on an aggregate that is not
            // selected still finds its value under KeyOf.
            CollectAggregates(select.GetHavingClause(), aggregates);
            List<RSBItem> result = new List<RSBItem>();
            foreach (string key in keys)
            {
                List<RSBItem> members = groups[key];
                RSBItem grouped = new RSBItem();
                if (members.Count > 0)
                {
                    // Non-aggregate values come from the group's first row. The empty group's row
                    // has none.
                    grouped.CopyFrom(members[0]);
                }
                foreach (SqlFormulaColumn formula in aggregates)
                {
                    grouped.SetAttr(KeyOf(formula), Aggregate(formula, members));
                }
                result.Add(grouped);
            }
            return result;
        }

        private static void CollectAggregates(SqlExpression expression, List<SqlFormulaColumn> aggregates)
        {
            if (expression is SqlCondition)
            {
                CollectAggregates(((SqlCondition)expression).GetLeft(), aggregates);
                CollectAggregates(((SqlCondition)expression).GetRight(), aggregates);
            }
            else if (expression is SqlConditionNot)
            {
                CollectAggregates(((SqlConditionNot)expression).GetCondition(), aggregates);
            }
            else if (expression is SqlCriteria)
            {
                CollectAggregates(((SqlCriteria)expression).GetLeft(), aggregates);
                CollectAggregates(((SqlCriteria)expression).GetRight(), aggregates);
            }
            else if (expression is SqlFormulaColumn && ((SqlFormulaColumn)expression).IsAggregate())
            {
                aggregates.Add((SqlFormulaColumn)expression);
            }
        }

        private static string Aggregate(SqlFormulaColumn formula, List<RSBItem> rows)
        {
            SqlColumn argument = formula.GetParameters().Count > 0 ? formula.GetParameters()[0] as SqlColumn : null;
            // No argument, or *, counts every row.
            bool all = argument == null || argument is SqlWildcardColumn;
            List<string> values = new List<string>();
            HashSet<string> seen = new HashSet<string>();
            foreach (RSBItem row in rows)
            {
                // A null attribute is skipped, so COUNT(col) counts only rows that have the value.
                // With DISTINCT, equal texts count once.
                string value = all ? "" : row.GetAttr(argument.GetColumnName());
                if (value != null && (!formula.IsDistinct() || seen.Add(value)))
                {
                    values.Add(value);
                }
            }
            string name = formula.GetColumnName().ToUpperInvariant();
            if (name == "COUNT")
            {
                return values.Count.ToString(CultureInfo.InvariantCulture);
            }
            // Empty texts are dropped for every function except COUNT. With nothing left, the
            // result is null.
            values.RemoveAll(v => v.Length == 0);
            if (values.Count == 0)
            {
                return null;
            }
            if (name == "MIN" || name == "MAX")
            {
                string best = values[0];
                foreach (string value in values)
                {
                    int c = Compare(value, best);
                    // Uses Compare, so values are compared as numbers only when both parse.
                    if (name == "MIN" ? c < 0 : c > 0)
                    {
                        best = value;
                    }
                }
                return best;
            }
            decimal sum = 0;
            foreach (string value in values)
            {
                decimal number;
                // Reached only by SUM and the averaging branch; text that does not parse stops the
                // query.
                if (!decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    throw new RSBException("500", "The value [" + value + "] of " + argument.GetColumnName() + " is not a number; " + name + " needs numbers.");
                }
                sum += number;
            }
            // Any name other than COUNT, MIN, MAX or SUM is averaged. For 1, 2 and 4, SUM gives 7
            // and the average gives about 2.3333.
            return (name == "SUM" ? sum : sum / values.Count).ToString(CultureInfo.InvariantCulture);
        }

        private static List<RSBItem> Distinct(SqlQueryStatement select, List<RSBItem> rows)
        {
            HashSet<string> seen = new HashSet<string>();
            List<RSBItem> result = new List<RSBItem>();
            foreach (RSBItem row in rows)
            {
                List<string> parts = new List<string>();
                foreach (SqlColumn column in select.GetColumns())
                {
                    if (column is SqlWildcardColumn)
                    {
                        // A wildcard compares every attribute as name=value in the row's listed
                        // order; named columns compare by value only.
                        foreach (string name in row.ListAttrs())
                        {
                            parts.Add(name + "=" + row.GetAttr(name));
                        }
                    }
                    else
                    {
                        parts.Add("\u0001" + row.GetAttr(KeyOf(column)));
                    }
                }
                // The first of each set of equal rows is kept, in input order.
                if (seen.Add(string.Join("\u0002", parts.ToArray())))
                {
                    result.Add(row);
                }
            }
            return result;
        }

        /// <summary>Sorts the rows by the ORDER BY columns, nulls first unless the clause says otherwise; a stable sort.</summary>
        private static void Sort(SqlCollection<SqlOrderSpec> orderBy, List<RSBItem> rows)
        {
            if (orderBy == null || orderBy.Count == 0)
            {
                return;
            }
            // List.Sort is not stable; the original index breaks ties, so equal rows keep their
            // order.
            List<KeyValuePair<int, RSBItem>> indexed = new List<KeyValuePair<int, RSBItem>>();
            for (int i = 0; i < rows.Count; i++)
            {
                indexed.Add(new KeyValuePair<int, RSBItem>(i, rows[i]));
            }
            indexed.Sort((a, b) =>
            {
                foreach (SqlOrderSpec spec in orderBy)
                {
                    SqlColumn column = spec.GetExpr() as SqlColumn;
                    if (column == null)
                    {
                        // An ORDER BY entry that is not a column is skipped.
                        continue;
                    }
                    string x = a.Value.GetAttr(KeyOf(column));
                    string y = b.Value.GetAttr(KeyOf(column));
                    int c;
                    if (x == null || y == null)
                    {
                        // Without a NULLS clause, nulls come first. The clause sets the placement
                        // directly, and DESC does not flip it.
                        c = x == y ? 0 : (x == null) == (!spec.HasNulls() || spec.IsNullsFirst()) ? -1 : 1;
                        if (c != 0)
                        {
                            return c;
                        }
                        continue;
                    }
                    c = Compare(x, y);
                    if (c != 0)
                    {
                        // DESC reverses only comparisons between two non-null values.
                        return spec.GetOrder() == SortOrder.Desc ? -c : c;
                    }
                }
                return a.Key.CompareTo(b.Key);
            });
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i] = indexed[i].Value;
            }
        }

        /// <summary>Numbers by value, other text by ordinal comparison.</summary>
        private static int Compare(string x, string y)
        {
            decimal a, b;
            // "10" sorts after "9" when both parse as numbers. If either side is not a number,
            // both are compared as text.
            if (decimal.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out a) && decimal.TryParse(y, NumberStyles.Float, CultureInfo.InvariantCulture, out b))
            {
                return a.CompareTo(b);
            }
            return string.CompareOrdinal(x, y);
        }
    }
}
