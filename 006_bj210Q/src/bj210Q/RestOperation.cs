using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>
    /// The REST operation base. SetUp takes the context's Settings, TableName, Query and
    /// Connection and lets the subclass create its handlers (CreateHandlers); Execute sends Method to Url
    /// through the result Handler and hands each row to OnRow.
    /// </summary>
    abstract class RestOperation : IOperationStep {
        public static string[] B;
        public static string[] cgg;
        public string BaseUrl;
        public string TableName;
        public string Url;
        public string Method = "get";
        public string RepeatPath = "/json";
        public QueryBuilder Builder;
        public ValueRow Settings;
        public OperationContext Context;
        public SqlParser Query;
        public RestRequestStep Handler;
        public TableSettings TableSetup;
        public TableColumns Columns = new TableColumns();
        public RestRequest Request = new RestRequest();
        public FMq<ValueRow> Rows = new FMq<ValueRow>();
        public JiraDataConnection Connection;
        protected internal bool UseOAuth2;

        public virtual void SetUp(OperationContext context) {
            Context = context;
            Settings = context.GetSettings();
            TableName = Vo.ValueOrDefault(Settings.GetValue("TableName"), Settings.GetValue("table"));
            Query = context.GetObject("query") as SqlParser;
            Connection = context.GetObject("connection") as JiraDataConnection;
            UseOAuth2 = Vo.ao(Settings.GetValue("OAuthVersion"), "2.0");
            CreateHandlers();
            if (TableSetup != null) {
                TableSetup.uQ(context, Connection, Settings);
            }
            if (Builder != null && Query != null && !Query.IsStoredProcedure()) {
                Columns = OperationHelpers.GetColumns(context, TableName);
                Builder.SetColumns(Columns);
                Builder.SetStatementType(Query.GetStatementType());
                Builder.SetTable(TableName);
                Builder.SetStatement(Values(Query.GetStatement()));
                if (Query.GetStatementType() == StatementType.SELECT) {
                    Inputs(Query.GetStatement().GetCriteria());
                }
            }
        }

        /// <summary>
        /// A SELECT's "Column = value" on a column the service takes (its urlname) is also an input of
        /// the operation, in its settings (the handlers read ProjectId, ProjectKey... there).
        /// </summary>
        private void Inputs(SqlExpression node) {
            var condition = node as SqlCondition;
            if (condition != null) {
                if (condition.GetLogicOp() == SqlLogicalOperator.And) {
                    Inputs(condition.GetLeft());
                    Inputs(condition.GetRight());
                }
                return;
            }
            var criteria = node as SqlCriteria;
            var column = criteria == null ? null : criteria.GetLeft() as SqlColumn;
            if (column == null || criteria.GetOperator() != ComparisonType.EQUAL || criteria.GetRight() == null || !criteria.GetRight().IsEvaluatable()) {
                return;
            }
            ColumnInfo info = Columns.Find(column.GetColumnName());
            if (info != null && !Vo.IsNullOrEmpty(info.GetExtraInfo("other:urlname")) && Settings.GetValue(info.GetColumnName()) == null) {
                var value = criteria.GetRight().Evaluate();
                Settings.SetValue(info.GetColumnName(), value == null || value.IsNull() ? null : value.GetValueAsString());
            }
        }

        /// <summary>An INSERT of one VALUES row carries each value on its column, as the builder reads them.</summary>
        private static SqlStatement Values(SqlStatement statement) {
            var insert = statement as SqlInsertStatement;
            if (insert != null && insert.GetValues().Size() == 1) {
                SqlExpression[] values = insert.GetValues().Get(0);
                for (int i = 0; i < insert.GetColumns().Size() && i < values.Length; i++) {
                    if (insert.GetColumns().Get(i).GetValueExpr() == null) {
                        insert.GetColumns().Get(i).SetValueExpr(values[i]);
                    }
                }
            }
            return statement;
        }

        public virtual void CreateHandlers() { }
        public virtual void Be() { }
        protected internal virtual void BQ() { }
        public virtual void BB() { }
        public virtual void BC() { }
        public virtual void BF() { }
        public virtual void Bk() { }
        /// <summary>A row of the reply: pushed as a result row.</summary>
        public virtual void OnRow(ValueRow row) {
            Context.GetOutput().CZ(row.GetNames());
            Context.GetOutput().Bo(row.GetValues());
            Context.PushRow();
        }
        public virtual void OnRequestRow(ValueRow row) { }

        public virtual string GetResultName() { return null; }

        /// <summary>Runs the operation: set up, then build and send the request.</summary>
        public virtual void RunStep(OperationContext context) {
            SetUp(context);
            Execute();
        }

        /// <summary>Registers where a column is read in the reply ("__total" at "/json/total").</summary>
        public static void SetColumnPath(ValueRow settings, string column, string xpath) {
            settings.SetValue("xpath:" + column, xpath);
        }

        /// <summary>Sends the request described by request through handler, with settings.</summary>
        public void y(IOperationStep handler, ValueRow settings, nk owner, RestRequest request) {
            Context.SetObject("OpSettings", request);
            settings.SetValue("url", request.uV());
            settings.SetValue("requesttype", request.O());
            foreach (var row in Context.RunAndCollect(handler, settings)) {
                OnRequestRow(row);
            }
        }

        /// <summary>Sends Method to Url and gives each row of the reply to OnRow.</summary>
        protected internal void Execute() {
            Request.Iq(Url);
            Request.b(Method);
            Request.t(RepeatPath);
            Context.SetObject("OpSettings", Request);
            ValueRow settings = Settings.Copy();
            settings.SetValue("url", Url);
            settings.SetValue("requesttype", Method);
            settings.SetValue("repeatelementxpath", Vo.ValueOrDefault(Settings.GetValue("repeatelementxpath"), RepeatPath));
            foreach (var row in Context.RunAndCollect(Handler, settings)) {
                OnRow(row);
            }
        }
    }
}
