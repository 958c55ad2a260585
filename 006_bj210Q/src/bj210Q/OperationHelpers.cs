using System;
using System.Collections.Generic;
using System.Linq;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>Metadata lookups and the URL and type helpers of the operations.</summary>
    static class OperationHelpers {
        /// <summary>The table's metadata, as ListTables and ListViews report it (kept in the context).</summary>
        public static TableInfo GetTable(OperationContext context, string table, bool required) {
            var tables = context.GetObject("tables") as LookupMap<string, TableInfo>;
            if (tables == null) {
                tables = new LookupMap<string, TableInfo>();
                foreach (IOperationStep list in new IOperationStep[] { new ListTablesOperation(), new ListViewsOperation() }) {
                    foreach (var row in Sub(context, null).RunAndCollect(list, Sub(context, null).GetSettings())) {
                        var extras = new List<string>();
                        var names = row.GetNames(); var values = row.GetValues();
                        for (int i = 0; i < names.Count; i++) {
                            if (names[i].StartsWith("other:")) {
                                extras.Add(names[i]); extras.Add(values[i]);
                                extras.Add(names[i].Substring(6)); extras.Add(values[i]);
                            }
                        }
                        tables.Put(row.GetValue("TableName"), new TableInfo(null, null, row.GetValue("TableName"), "TABLE", null, row.GetValue("Description"), false, extras));
                    }
                }
                context.SetObject("tables", tables);
                var connection = context.GetObject("connection") as JiraDataConnection;
                if (connection != null) { connection.GetMemory().Values.Put("tables", tables); }
            }
            return tables.Get(table) ?? new TableInfo(table);
        }

        /// <summary>A context for a metadata step: the same settings (the site's address) and connection, no statement.</summary>
        private static OperationContext Sub(OperationContext context, string table) {
            var settings = context.GetSettings();
            settings.SetValue("TableName", table);
            // Inside a request the "url" setting is the request's address: the step starts from the site's.
            var site = context.GetObject("connection") as JiraDataConnection;
            if (site != null && site.Settings.Get("Url") != null) {
                settings.SetValue("url", site.Settings.Get("Url"));
            }
            var sub = new OperationContext(settings, null);
            sub.SetObject("connection", context.GetObject("connection"));
            sub.SetObject("cache", kDq.X(context));
            return sub;
        }

        /// <summary>A column type name as a type code: 16 string, 5 date, 6 datetime, 3 boolean, 8 integer, 9 decimal.</summary>
        internal static int TypeCode(string typeName) { return ColumnTypeCodes.FromTypeName(typeName); }
        public static ColumnInfo FindColumn(string column, TableColumns table) {
            return table.Find(column) ?? new ColumnInfo(column, 16, 0);
        }
        /// <summary>The table's metadata as the connection last listed it (OperationHelpers.GetTable keeps it there).</summary>
        public static TableInfo GetListedTable(IDataConnection connection, string catalog, string schema, string table, bool a, bool b) {
            var sq = connection as JiraDataConnection;
            var tables = sq == null ? null : sq.GetMemory().Values.Get("tables") as LookupMap<string, TableInfo>;
            return (tables == null ? null : tables.Get(table)) ?? new TableInfo(table);
        }
        /// <summary>The table's columns as the connection last listed them.</summary>
        public static TableColumns GetListedColumns(IDataConnection connection, string table) {
            var sq = connection as JiraDataConnection;
            return (sq == null ? null : sq.GetMemory().Values.Get("columns:" + table) as TableColumns) ?? new TableColumns();
        }
        /// <summary>The table's columns, as ListColumns reports them (kept in the context).</summary>
        public static TableColumns GetColumns(OperationContext context, string table) {
            var known = context.GetObject("columns:" + table) as TableColumns;
            if (known != null) { return known; }
            var sub = Sub(context, table);
            var columns = new List<ColumnInfo>();
            int ordinal = 0;
            foreach (var row in sub.RunAndCollect(new ListColumnsOperation(), sub.GetSettings())) {
                var extras = new List<string>();
                var names = row.GetNames(); var values = row.GetValues();
                for (int i = 0; i < names.Count; i++) {
                    if (names[i].StartsWith("other:") || names[i] == "IsPseudoColumn") { extras.Add(names[i]); extras.Add(values[i]); }
                }
                columns.Add(new ColumnInfo(ordinal++, null, null, table, row.GetValue("ColumnName"), TypeCode(row.GetValue("DataType")), 0, 0, 0, 0, false, false, false, true,
                    Vo.ToBool(row.GetValue("ReadOnly"), false), Vo.ToBool(row.GetValue("key"), false), false, row.GetValue("desc"), null, extras));
            }
            known = new TableColumns(columns.ToArray());
            context.SetObject("columns:" + table, known);
            var connection = context.GetObject("connection") as JiraDataConnection;
            if (connection != null) { connection.GetMemory().Values.Put("columns:" + table, known); }
            return known;
        }
        /// <summary>The JSON type code of a column type (3 boolean, 8/9 numbers, else string).</summary>
        public static int JsonTypeOf(int dataType, int defaultType) {
            switch (dataType) {
                case 3: return JsonTypeCodes<kW>.Boolean;
                case 8: case 9: case 11: return JsonTypeCodes<kW>.Number;
                default: return defaultType;
            }
        }
        public static int JsonTypeOfName(string typeName, int defaultType) { return Vo.ao(typeName, "aggregate") ? JsonTypeCodes<kW>.a : defaultType; }
        public static void Aj(ColumnInfo[] columns, SubConnection connection, kqJ<ValueRow> rows) { }
        public static void K(OperationContext context, LookupMap<string, koU> outputs, object owner) { }
        /// <summary>Whether an operator is in a column's supported list ("=,!=,IS,IS_NOT").</summary>
        public static bool SupportsOperator(string supportedOperators, ComparisonType operation) {
            string op = new SqlCriteria(null, operation, null).GetOperatorAsString().Replace(' ', '_');
            return Vo.Split(supportedOperators, true, ",").Any(o => Vo.ao(o, op));
        }
        /// <summary>The first template whose {placeholders} the parameters all fill, filled in (parameters used are removed); with none, a refusal naming what the templates need.</summary>
        public static string FillTemplate(FMq<RequestParameter> parameters, string[] templates, bool encode) {
            foreach (var template in templates.OrderByDescending(t => t.Count(c => c == '{'))) {
                var names = Placeholders(template);
                if (names.All(n => parameters.Any(p => Vo.ao(p.v, n) && p.Op == "="))) {
                    string link = template;
                    foreach (var name in names) {
                        var parameter = parameters.First(p => Vo.ao(p.v, name));
                        link = link.Replace("{" + name + "}", encode ? Uri.EscapeDataString(parameter.S ?? "") : parameter.S);
                        parameters.Remove(parameter);
                    }
                    return link;
                }
            }
            throw new Eq("500", string.Join(" or ", templates.Select(t => "'" + string.Join("' and '", Placeholders(t)) + "'")) + " is required for this operation.");
        }
        /// <summary>The names of a template's {placeholders}.</summary>
        private static List<string> Placeholders(string template) {
            return System.Text.RegularExpressions.Regex.Matches(template, "\\{([^}]+)\\}").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value).ToList();
        }
        /// <summary>The query string of the parameters, "?a=1&amp;b=2", or "" when there are none.</summary>
        public static string QueryString(FMq<RequestParameter> parameters) {
            return parameters.Count == 0 ? "" : "?" + string.Join("&", parameters.Select(p => p.v + "=" + Uri.EscapeDataString(p.S ?? "")));
        }
        public static void SetComparedValue(SqlValueExpression expression, ComparisonSide target) {
            var value = expression.Evaluate();
            target.F = value == null || value.IsNull() ? null : value.GetValueAsString();
        }
    }
}
