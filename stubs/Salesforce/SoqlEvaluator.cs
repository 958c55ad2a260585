// Part of the Salesforce stand-in (tests only): runs the SOQL the part sends over the stand-in's
// in-memory records (SELECT fields, COUNT() or COUNT|COUNT_DISTINCT|SUM|AVG|MIN|MAX(field) [alias] FROM object [WHERE ...]
// [GROUP BY fields] [ORDER BY ...] [LIMIT n] [OFFSET n]: an aggregate query gives one AggregateResult a group;
// WHERE with AND, OR, NOT, parentheses, = != <> < > <= >=, LIKE, IN and IN (SELECT ...)). It replaces the query
// engine of the Salesforce service.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Stubs.Salesforce
{
    public sealed class SoqlQuery
    {
        public List<string> Fields = new List<string>();
        public bool CountOnly;
        /// <summary>FUNCTION(field) [alias]: the aggregates, each named by its alias (expr0, expr1... without one).</summary>
        public List<SoqlAggregate> Aggregates = new List<SoqlAggregate>();
        public List<string> GroupBy = new List<string>();
        public string Object;
        public Func<Dictionary<string, string>, bool> Where = r => true;
        public List<string> WhereFields = new List<string>();
        public List<KeyValuePair<string, bool>> OrderBy = new List<KeyValuePair<string, bool>>();
        public int Limit = -1;
        public int Offset;
    }

    public sealed class SoqlAggregate
    {
        public string Function, Field, Alias;
    }

    public sealed class SoqlEvaluator
    {
        private readonly List<string> tokens = new List<string>();
        private List<string> whereFields = new List<string>();
        private int position;

        private Func<string, IEnumerable<Dictionary<string, string>>> tables;

        public static SoqlQuery Parse(string soql)
        {
            return new SoqlEvaluator(soql).ParseQuery();
        }

        /// <summary>Parses a query whose WHERE may hold semi-joins (field IN (SELECT field FROM object ...)) over the given tables.</summary>
        public static SoqlQuery Parse(string soql, Func<string, IEnumerable<Dictionary<string, string>>> tables)
        {
            return new SoqlEvaluator(soql) { tables = tables }.ParseQuery();
        }

        private SoqlEvaluator(string soql)
        {
            foreach (Match m in Regex.Matches(soql, @"'(?:[^'\\]|\\.)*'|<=|>=|!=|<>|[(),=<>*]|[^\s(),=<>!']+"))
            {
                tokens.Add(m.Value);
            }
        }

        private string Peek() { return position < tokens.Count ? tokens[position] : null; }

        private string Next() { return tokens[position++]; }

        private bool Accept(string word)
        {
            if (Peek() != null && string.Equals(Peek(), word, StringComparison.OrdinalIgnoreCase)) { position++; return true; }
            return false;
        }

        private void Expect(string word)
        {
            if (!Accept(word)) throw new FormatException("Expected " + word + " at " + (Peek() ?? "end"));
        }

        private SoqlQuery ParseQuery()
        {
            SoqlQuery query = new SoqlQuery();
            Expect("SELECT");
            do
            {
                string field = Next();
                if (Accept("("))
                {
                    if (field.Equals("COUNT", StringComparison.OrdinalIgnoreCase) && Accept(")")) query.CountOnly = true;
                    else
                    {
                        SoqlAggregate aggregate = new SoqlAggregate { Function = field.ToUpperInvariant(), Field = Next() };
                        Expect(")");
                        aggregate.Alias = Peek() != null && Peek() != "," && !Peek().Equals("FROM", StringComparison.OrdinalIgnoreCase) ? Next() : "expr" + query.Aggregates.Count(a => a.Alias.StartsWith("expr"));
                        query.Aggregates.Add(aggregate);
                    }
                }
                else
                {
                    query.Fields.Add(field);
                }
            } while (Accept(","));
            Expect("FROM");
            query.Object = Next();
            // The USING SCOPE clause is read and dropped in this stub, so every record comes back
            // whatever the scope, unlike Salesforce, which limits the rows to that scope.
            if (Accept("USING")) { Next(); Next(); }
            // Each query, a semi-join's sub-select too, keeps the fields of its own WHERE.
            List<string> outer = whereFields;
            whereFields = new List<string>();
            if (Accept("WHERE")) query.Where = ParseOr();
            query.WhereFields = whereFields;
            whereFields = outer;
            if (Accept("GROUP"))
            {
                Expect("BY");
                do { query.GroupBy.Add(Next()); } while (Accept(","));
            }
            if (Accept("ORDER"))
            {
                Expect("BY");
                do
                {
                    string field = Next();
                    bool descending = false;
                    if (Accept("DESC")) descending = true;
                    else Accept("ASC");
                    // NULLS FIRST and NULLS LAST are read and ignored in this stub. Compare ranks
                    // null lowest, so nulls always come first ascending and last descending,
                    // unlike Salesforce, which honours the clause.
                    if (Accept("NULLS")) Next();
                    query.OrderBy.Add(new KeyValuePair<string, bool>(field, descending));
                } while (Accept(","));
            }
            if (Accept("LIMIT")) query.Limit = int.Parse(Next(), CultureInfo.InvariantCulture);
            // This stub accepts any OFFSET, unlike Salesforce, which rejects an offset over 2000.
            if (Accept("OFFSET")) query.Offset = int.Parse(Next(), CultureInfo.InvariantCulture);
            return query;
        }

        private Func<Dictionary<string, string>, bool> ParseOr()
        {
            var left = ParseAnd();
            while (Accept("OR"))
            {
                var a = left; var b = ParseAnd();
                left = r => a(r) || b(r);
            }
            return left;
        }

        private Func<Dictionary<string, string>, bool> ParseAnd()
        {
            var left = ParseNot();
            while (Accept("AND"))
            {
                var a = left; var b = ParseNot();
                left = r => a(r) && b(r);
            }
            return left;
        }

        private Func<Dictionary<string, string>, bool> ParseNot()
        {
            if (Accept("NOT")) { var inner = ParseNot(); return r => !inner(r); }
            if (Accept("("))
            {
                var inner = ParseOr();
                Expect(")");
                return inner;
            }
            string field = Next();
            whereFields.Add(field);
            if (Accept("IN"))
            {
                Lazy<List<string>> values = InValues();
                return r => values.Value.Any(v => Compare(Get(r, field), v) == 0);
            }
            if (Accept("NOT"))
            {
                Expect("IN");
                Lazy<List<string>> values = InValues();
                return r => !values.Value.Any(v => Compare(Get(r, field), v) == 0);
            }
            if (Accept("LIKE"))
            {
                string pattern = "^" + Regex.Escape(Literal(Next())).Replace("%", ".*").Replace("_", ".") + "$";
                return r => Get(r, field) != null && Regex.IsMatch(Get(r, field), pattern, RegexOptions.IgnoreCase);
            }
            string op = Next();
            string literal = Literal(Next());
            switch (op)
            {
                case "=": return r => literal == null ? Get(r, field) == null : Compare(Get(r, field), literal) == 0;
                case "!=": case "<>": return r => literal == null ? Get(r, field) != null : Compare(Get(r, field), literal) != 0;
                case "<": return r => Get(r, field) != null && Compare(Get(r, field), literal) < 0;
                case ">": return r => Get(r, field) != null && Compare(Get(r, field), literal) > 0;
                case "<=": return r => Get(r, field) != null && Compare(Get(r, field), literal) <= 0;
                case ">=": return r => Get(r, field) != null && Compare(Get(r, field), literal) >= 0;
                default: throw new FormatException("Unknown operator " + op);
            }
        }

        /// <summary>The values of an IN list, or of the one field of a semi-join sub-select.</summary>
        private Lazy<List<string>> InValues()
        {
            Expect("(");
            if (string.Equals(Peek(), "SELECT", StringComparison.OrdinalIgnoreCase))
            {
                if (tables == null) throw new FormatException("Semi-join sub-selects are not supported here");
                SoqlQuery sub = ParseQuery();
                Expect(")");
                var source = tables;
                return new Lazy<List<string>>(() => Run(sub, source(sub.Object)).Select(r => Get(r, sub.Fields[0])).ToList());
            }
            List<string> values = new List<string>();
            do { values.Add(Literal(Next())); } while (Accept(","));
            Expect(")");
            return new Lazy<List<string>>(() => values);
        }

        private static string Literal(string token)
        {
            if (token.StartsWith("'")) return Regex.Unescape(token.Substring(1, token.Length - 2));
            if (token.Equals("null", StringComparison.OrdinalIgnoreCase)) return null;
            return token;
        }

        public static string Get(Dictionary<string, string> record, string field)
        {
            string value;
            return record.TryGetValue(field, out value) ? value : null;
        }

        public static int Compare(string a, string b)
        {
            if (a == null || b == null) return a == null && b == null ? 0 : (a == null ? -1 : 1);
            double x, y;
            if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out x) && double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out y)) return x.CompareTo(y);
            return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The records the query selects, or with aggregates one record a group, ordered and cut.</summary>
        public static List<Dictionary<string, string>> Run(SoqlQuery query, IEnumerable<Dictionary<string, string>> records)
        {
            IEnumerable<Dictionary<string, string>> rows = records.Where(query.Where);
            if (query.Aggregates.Count > 0) rows = Group(query, rows.ToList());
            IOrderedEnumerable<Dictionary<string, string>> ordered = null;
            foreach (var spec in query.OrderBy)
            {
                string field = spec.Key;
                Comparer<string> comparer = Comparer<string>.Create(Compare);
                if (ordered == null) ordered = spec.Value ? rows.OrderByDescending(r => Get(r, field), comparer) : rows.OrderBy(r => Get(r, field), comparer);
                else ordered = spec.Value ? ordered.ThenByDescending(r => Get(r, field), comparer) : ordered.ThenBy(r => Get(r, field), comparer);
            }
            if (ordered != null) rows = ordered;
            rows = rows.Skip(query.Offset);
            if (query.Limit >= 0) rows = rows.Take(query.Limit);
            return rows.ToList();
        }

        /// <summary>One AggregateResult record a group of the GROUP BY fields (one in all without them): its fields and aggregates.</summary>
        private static IEnumerable<Dictionary<string, string>> Group(SoqlQuery query, List<Dictionary<string, string>> rows)
        {
            var groups = query.GroupBy.Count == 0 ? new List<List<Dictionary<string, string>>> { rows }
                : rows.GroupBy(r => string.Join("\u0001", query.GroupBy.Select(g => (Get(r, g) ?? "\u0002").ToLowerInvariant()))).Select(g => g.ToList()).ToList();
            foreach (var group in groups)
            {
                var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "__type", "AggregateResult" } };
                foreach (string field in query.GroupBy) result[field] = group.Count == 0 ? null : Get(group[0], field);
                foreach (SoqlAggregate aggregate in query.Aggregates) result[aggregate.Alias] = Aggregate(aggregate, group.Select(r => Get(r, aggregate.Field)).Where(v => v != null).ToList());
                yield return result;
            }
        }

        private static string Aggregate(SoqlAggregate aggregate, List<string> values)
        {
            Comparer<string> comparer = Comparer<string>.Create(Compare);
            Func<IEnumerable<double>> numbers = () => values.Select(v => double.Parse(v, NumberStyles.Float, CultureInfo.InvariantCulture));
            switch (aggregate.Function)
            {
                case "COUNT": return values.Count.ToString(CultureInfo.InvariantCulture);
                case "COUNT_DISTINCT": return values.Distinct(StringComparer.OrdinalIgnoreCase).Count().ToString(CultureInfo.InvariantCulture);
                case "MIN": return values.Count == 0 ? null : values.OrderBy(v => v, comparer).First();
                case "MAX": return values.Count == 0 ? null : values.OrderBy(v => v, comparer).Last();
                case "SUM": return values.Count == 0 ? null : numbers().Sum().ToString(CultureInfo.InvariantCulture);
                case "AVG": return values.Count == 0 ? null : numbers().Average().ToString(CultureInfo.InvariantCulture);
                default: throw new FormatException("Unknown aggregate function " + aggregate.Function);
            }
        }
    }
}
