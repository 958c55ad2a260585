using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>
    /// The REST operation base. Bm takes the context's settings (cgk), table (E), query (cgj) and
    /// connection (W) and lets the subclass create its handlers (BA); Execute sends cgm to cgl
    /// through the result handler cgn and hands each row to BJ.
    /// </summary>
    abstract class RestOperation : IOperationStep {
        public static string[] B;
        public static string[] cgg;
        public string N;
        public string E;
        public string cgl;
        public string cgm = "get";
        public string a = "/json";
        public QueryBuilder s;
        public ValueRow cgk;
        public OperationContext cgi;
        public SqlParser cgj;
        public RestRequestStep cgn;
        public TableSettings U;
        public TableColumns v = new TableColumns();
        public RestRequest Y = new RestRequest();
        public FMq<ValueRow> F = new FMq<ValueRow>();
        public JiraDataConnection W;
        protected internal bool k;

        public virtual void Bm(OperationContext context) {
            cgi = context;
            cgk = context.GetSettings();
            E = StringUtil.ValueOrDefault(cgk.GetValue("TableName"), cgk.GetValue("table"));
            cgj = context.GetObject("query") as SqlParser;
            W = context.GetObject("connection") as JiraDataConnection;
            k = StringUtil.EqualsIgnoreCase(cgk.GetValue("OAuthVersion"), "2.0");
            BA();
            if (U != null) {
                U.uQ(context, W, cgk);
            }
            if (s != null && cgj != null && !cgj.IsStoredProcedure()) {
                v = OperationHelpers.E(context, E);
                s.K(v);
                s.pp(cgj.GetStatementType());
                s.ph(E);
                s.t(Values(cgj.GetStatement()));
                if (cgj.GetStatementType() == StatementType.SELECT) {
                    Inputs(cgj.GetStatement().GetCriteria());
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
            ColumnInfo info = v.Find(column.GetColumnName());
            if (info != null && !StringUtil.IsNullOrEmpty(info.GetExtraInfo("other:urlname")) && cgk.GetValue(info.GetColumnName()) == null) {
                var value = criteria.GetRight().Evaluate();
                cgk.SetValue(info.GetColumnName(), value == null || value.IsNull() ? null : value.GetValueAsString());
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

        public virtual void BA() { }
        public virtual void Be() { }
        protected internal virtual void BQ() { }
        public virtual void BB() { }
        public virtual void BC() { }
        public virtual void BF() { }
        public virtual void Bk() { }
        /// <summary>A row of the reply: pushed as a result row.</summary>
        public virtual void BJ(ValueRow row) {
            cgi.GetOutput().CZ(row.GetNames());
            cgi.GetOutput().Bo(row.GetValues());
            cgi.PushRow();
        }
        public virtual void AB(ValueRow row) { }

        public virtual string GetResultName() { return null; }

        /// <summary>Runs the operation: set up, then build and send the request.</summary>
        public virtual void RunStep(OperationContext context) {
            Bm(context);
            Execute();
        }

        /// <summary>Registers where a column is read in the reply ("__total" at "/json/total").</summary>
        public static void j(ValueRow settings, string column, string xpath) {
            settings.SetValue("xpath:" + column, xpath);
        }

        /// <summary>Sends the request described by request through handler, with settings.</summary>
        public void y(IOperationStep handler, ValueRow settings, nk owner, RestRequest request) {
            cgi.SetObject("OpSettings", request);
            settings.SetValue("url", request.uV());
            settings.SetValue("requesttype", request.O());
            foreach (var row in cgi.RunAndCollect(handler, settings)) {
                AB(row);
            }
        }

        /// <summary>Sends cgm to cgl and gives each row of the reply to BJ.</summary>
        protected internal void Execute() {
            Y.Iq(cgl);
            Y.b(cgm);
            Y.t(a);
            cgi.SetObject("OpSettings", Y);
            ValueRow settings = cgk.Copy();
            settings.SetValue("url", cgl);
            settings.SetValue("requesttype", cgm);
            settings.SetValue("repeatelementxpath", StringUtil.ValueOrDefault(cgk.GetValue("repeatelementxpath"), a));
            foreach (var row in cgi.RunAndCollect(cgn, settings)) {
                BJ(row);
            }
        }
    }
}
