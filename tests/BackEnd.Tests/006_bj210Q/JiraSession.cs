using System;
using System.Collections.Generic;
using System.Linq;
using bj210Q;
using EvdeFen.JIRA;
using Stubs.Jira;

namespace BackEnd.Tests.bj210Q {
    /// <summary>
    /// Opens the part the way its code opens itself: the data connection (JiraDataConnection) from a connection
    /// string, BaseDataConnection's two steps, and an operation context over the resulting settings.
    /// </summary>
    internal sealed class JiraSession {
        public readonly JiraDataConnection Connection;
        public readonly NameValueCollection Settings;
        public readonly ActionProperties Properties;

        public JiraSession(string connectionString) {
            Connection = new JiraDataConnection(connectionString);
            // BaseDataConnection opens the connection over its settings: its properties to begin with.
            Settings = Connection.Settings;
            Properties = new ActionProperties(Connection, Settings);
            var opener = new BaseDataConnection(Properties, Connection, Settings);
            opener.PreEngineInitialize();
            opener.PostEngineInitialize();
        }

        /// <summary>Runs a statement through JiraDataAccessFactory's chain, as the start does: each row of the result set, its values by column name.</summary>
        public List<Dictionary<string, object>> Query(string sql, EvdeFen.Sql.QueryParameterCollection parameters = null) {
            var access = JiraDataAccessFactory.CreateDataAccess(Connection, EvdeFen.Sql.DataAccessOptions.EnhancedQuery);
            var result = access.ExecuteQuery(access.CreateStatement(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(sql))), parameters, 0);
            var rows = new List<Dictionary<string, object>>();
            var columns = result.GetMetadata();
            while (result.Next()) {
                var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < columns.Length; i++) {
                    row[columns[i].GetColumnAlias() ?? columns[i].GetColumnName()] = result.GetValue(i);
                }
                rows.Add(row);
            }
            return rows;
        }

        public static string Basic(JiraStandIn site, string extra = "") {
            return "Url=" + site.Url + ";User=" + site.User + ";Password=" + site.Password + ";" + extra;
        }

        /// <summary>A context for one operation on a table, with the connection and extra settings.</summary>
        public OperationContext Context(string table, params string[] extra) {
            var settings = new ValueRow();
            settings.Cd(false);
            foreach (var pair in Settings.Pairs) {
                settings.SetValue(pair.Key, pair.Value);
            }
            settings.Cd(true);
            if (table != null) {
                settings.SetValue("TableName", table);
            }
            for (int i = 0; i + 1 < extra.Length; i += 2) {
                settings.SetValue(extra[i], extra[i + 1]);
            }
            var context = new OperationContext(settings, settings);
            context.SetObject("connection", Connection);
            return context;
        }

        /// <summary>A context for a statement: its table, parsed as the engine parses it.</summary>
        public OperationContext Statement(string table, string sql, params string[] extra) {
            return Statement(table, sql, null, extra);
        }

        /// <summary>A context for a statement whose @name markers take the values given, bound as OperationLayer binds a statement's parameters.</summary>
        public OperationContext Statement(string table, string sql, EvdeFen.Sql.QueryParameterCollection parameters, params string[] extra) {
            var context = Context(table, extra);
            var parser = EvdeFen.Sql.SqlParser.Parse(sql);
            if (parameters != null) {
                parser.BindParameters(parameters);
            }
            context.SetObject("query", parser);
            return context;
        }

        /// <summary>Statement parameters, given as name, value, name, value...</summary>
        public static EvdeFen.Sql.QueryParameterCollection Values(params string[] namesAndValues) {
            var parameters = new EvdeFen.Sql.QueryParameterCollection();
            for (int i = 0; i + 1 < namesAndValues.Length; i += 2) {
                parameters.Add(new EvdeFen.Sql.QueryParameter(namesAndValues[i], namesAndValues[i + 1]));
            }
            return parameters;
        }

        public static List<ValueRow> Rows(OperationContext context) {
            return context.Rows;
        }
    }
}
