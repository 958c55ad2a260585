using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>
    /// The outermost layer of the enhanced query (JiraDataAccessFactory): a SELECT on a table whose required input
    /// (JiraRequiredInputs) the WHERE does not name is run once per key of the parent table that
    /// the data provider links the input to (JiraDataProvider.So), the parent keys read through
    /// this same chain, and the rows of the runs joined (OFFSET and LIMIT
    /// then apply to the joined rows). Every other call goes to the layer below.
    /// </summary>
    class RequiredInputLayer : DataAccessLayer {
        public RequiredInputLayer(IDataConnection connection, IDataAccess inner) : base(connection, inner) { }

        public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
            SqlParser parser = statement.GetQuery().GetQuery();
            if (parser.GetStatementType() != StatementType.SELECT) {
                return Inner.ExecuteQuery(statement, parameters, behavior);
            }
            if (parameters != null) {
                parser.BindParameters(parameters);
            }
            string table = parser.GetStatement().GetTableName();
            var required = new JiraRequiredInputs();
            required.BT();
            string[] inputs = required.Inputs(table);
            if (inputs == null) {
                return Inner.ExecuteQuery(statement, parameters, behavior);
            }
            var named = new List<string>();
            Columns(parser.GetStatement().GetCriteria(), named);
            if (Array.Exists(inputs, input => named.Exists(n => Vo.ao(n, input)))) {
                return Inner.ExecuteQuery(statement, parameters, behavior);
            }
            ColumnLink link = new JiraDataProvider(Connection, this).So(table).Find(l => !Vo.ao(l.ParentTable, table) && Array.Exists(inputs, input => Vo.ao(input, l.Column)));
            if (link == null) {
                return Inner.ExecuteQuery(statement, parameters, behavior);
            }
            // The parent's keys, through the whole chain: a parent that needs an input of its own reads its parent in turn.
            var keys = new List<string>();
            IResultSet parents = ExecuteQuery(CreateStatement(new SQLQuery(SqlParser.Parse("SELECT [" + link.ParentColumn + "] FROM [" + link.ParentTable + "]"))), null, 0);
            while (parents.Next()) {
                object key = parents.GetValue(0);
                string text = key == null || key is DBNull ? null : Convert.ToString(key, System.Globalization.CultureInfo.InvariantCulture);
                if (text != null && !keys.Contains(text)) {
                    keys.Add(text);
                }
            }
            var runs = new List<IResultSet>();
            foreach (string key in keys) {
                var run = (SqlParser)parser.Clone();
                SqlConditionNode given = new SqlCriteria(new SqlGeneralColumn(link.Column), ComparisonType.EQUAL, new SqlValueExpression(new SqlValue(SqlValueType.STRING, key)));
                SqlConditionNode criteria = run.GetStatement().GetCriteria();
                run.GetStatement().SetCriteria(criteria == null ? given : new SqlCondition(given, SqlLogicalOperator.And, criteria));
                // OFFSET and LIMIT apply to the joined rows, not to each run's.
                ((SqlQueryStatement)run.GetStatement()).SetLimitExpr(null);
                ((SqlQueryStatement)run.GetStatement()).SetOffsetExpr(null);
                runs.Add(Inner.ExecuteQuery(Inner.CreateStatement(new SQLQuery(run)), null, behavior));
            }
            var select = (SqlQueryStatement)parser.GetStatement();
            IResultSet joined = new Joined(runs);
            return select.GetLimit() < 0 && select.GetOffset() <= 0 ? joined : new PagingLayer.Page(joined, Math.Max(select.GetOffset(), 0), select.GetLimit());
        }

        /// <summary>The columns a condition compares.</summary>
        private static void Columns(SqlExpression node, List<string> names) {
            var condition = node as SqlCondition;
            if (condition != null) {
                Columns(condition.GetLeft(), names);
                Columns(condition.GetRight(), names);
                return;
            }
            var not = node as SqlConditionNot;
            if (not != null) {
                Columns(not.GetCondition(), names);
                return;
            }
            var criteria = node as SqlCriteria;
            var column = criteria == null ? null : criteria.GetLeft() as SqlColumn;
            if (column != null) {
                names.Add(column.GetColumnName());
            }
        }

        /// <summary>The rows of several result sets, one set after the other, under the first set's columns.</summary>
        private sealed class Joined : ResultSetBase {
            private readonly List<IResultSet> runs;
            private int current;

            public Joined(List<IResultSet> runs) : base(runs.Count == 0 ? null : runs[0]) {
                this.runs = runs;
            }

            public override bool Next() {
                while (_innerRS != null) {
                    if (_innerRS.Next()) {
                        return true;
                    }
                    current++;
                    _innerRS = current < runs.Count ? runs[current] : null;
                }
                return false;
            }

            public override ColumnInfo[] GetMetadata() {
                return runs.Count == 0 ? new ColumnInfo[0] : runs[0].GetMetadata();
            }

            public override int GetColumnCount() {
                return GetMetadata().Length;
            }

            public override object GetValue(int colIndex) {
                return runs[Math.Min(current, runs.Count - 1)].GetValue(colIndex);
            }

            public override object GetValue(int colIndex, int dataType) {
                return GetValue(colIndex);
            }
        }
    }
}
