using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using EvdeFen.Sql.VirtualTable;

namespace bj210Q {
    /// <summary>
    /// The criteria layer of the enhanced query: the query evaluator (JiraDataAccessFactory's QueryEvaluation, JiraQueryEvaluation)
    /// says which parts of a SELECT's WHERE the service runs (as JQL or request parameters); the
    /// others are applied here to the rows that come back. A part on a column the rows do not carry
    /// (an input or pseudo-column such as JQL) is left to the service.
    /// </summary>
    class CriteriaLayer : DataAccessLayer {
        public CriteriaLayer(IDataConnection connection, IDataAccess inner) : base(connection, inner) { }

        /// <summary>
        /// Rows come from the inner layers first. Criteria are inspected only for a SELECT; other
        /// statements, and a SELECT without WHERE, pass through unchanged.
        /// </summary>
        public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
            IResultSet result = Inner.ExecuteQuery(statement, parameters, behavior);
            SQLQuery query = statement.GetQuery();
            SqlParser parser = query.GetQuery();
            SqlConditionNode criteria = parser.GetStatementType() == StatementType.SELECT ? parser.GetStatement().GetCriteria() : null;
            if (criteria == null) {
                return result;
            }
            // A new evaluator of the configured QueryEvaluation type is built for each query and
            // given the table's listed columns. Its answers decide which parts are filtered here.
            var evaluator = (QueryEvaluatorBase)Activator.CreateInstance((Type)JiraDataAccessFactory.OptionBuilder.GetConfig(DbOptions.QueryEvaluation));
            string table = parser.GetStatement().GetTableName();
            evaluator.Connection = Connection;
            evaluator.Query = query;
            evaluator.CreateBuilder();
            evaluator.Builder.SetColumns(OperationHelpers.GetListedColumns(Connection, table));
            evaluator.Builder.SetStatementType(parser.GetStatementType());
            evaluator.Builder.SetTable(table);
            evaluator.Builder.SetStatement(parser.GetStatement());
            var local = new List<SqlConditionNode>();
            // Only top-level AND parts are split. An OR stays whole as one part and is filtered
            // here as a unit if the service cannot run it.
            foreach (var part in Conjuncts(criteria)) {
                if (!evaluator.CanServerRun(part)) {
                    local.Add(part);
                }
            }
            // When the service runs every part, the result is returned without wrapping.
            return local.Count == 0 ? result : new Filtered(result, local);
        }

        /// <summary>The parts of a condition joined by AND.</summary>
        private static IEnumerable<SqlConditionNode> Conjuncts(SqlConditionNode node) {
            var condition = node as SqlCondition;
            if (condition != null && condition.GetLogicOp() == SqlLogicalOperator.And) {
                foreach (var part in Conjuncts(condition.GetLeft())) {
                    yield return part;
                }
                foreach (var part in Conjuncts(condition.GetRight())) {
                    yield return part;
                }
            } else {
                yield return node;
            }
        }

        /// <summary>The rows of the result set that meet every condition.</summary>
        private sealed class Filtered : ResultSetBase {
            private readonly List<SqlConditionNode> conditions;
            private readonly LookupMap<string, int> columns = new LookupMap<string, int>();

            public Filtered(IResultSet inner, List<SqlConditionNode> conditions) : base(inner) {
                this.conditions = conditions;
                ColumnInfo[] metadata = inner.GetMetadata();
                for (int i = 0; i < metadata.Length; i++) {
                    // Positions are stored as index plus one, so 0 can stand for a column the row
                    // lacks.
                    columns.Put(metadata[i].GetColumnName(), i + 1);
                }
            }

            public override bool Next() {
                while (_innerRS.Next()) {
                    // An unknown (null) answer keeps the row. Only a definite false drops it.
                    if (conditions.TrueForAll(c => Test(c) != false)) {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>Whether the row meets the condition; null when it names a column the row lacks.</summary>
            private bool? Test(SqlExpression node) {
                var condition = node as SqlCondition;
                if (condition != null) {
                    bool? left = Test(condition.GetLeft());
                    bool? right = Test(condition.GetRight());
                    // Unknown on either side makes the whole node unknown, even for "true OR
                    // unknown".
                    if (left == null || right == null) {
                        return null;
                    }
                    return condition.GetLogicOp() == SqlLogicalOperator.Or ? left.Value || right.Value : left.Value && right.Value;
                }
                var not = node as SqlConditionNot;
                if (not != null) {
                    bool? inner = Test(not.GetCondition());
                    return inner == null ? null : !inner;
                }
                var criteria = node as SqlCriteria;
                var column = criteria == null ? null : criteria.GetLeft() as SqlColumn;
                if (column == null) {
                    // A part with no column on its left is evaluated as a constant if it can be,
                    // and is unknown otherwise.
                    return node.IsEvaluatable() ? node.Evaluate().GetValueAsBool() : (bool?)null;
                }
                int index = columns.Get(column.GetColumnName());
                if (index == 0) {
                    return null;
                }
                // GetValue takes a 0-based index, hence the minus one.
                object value = _innerRS.GetValue(index - 1);
                // The row value is compared as invariant-culture text, so numbers and dates meet
                // the right-hand side as strings. Null and DBNull become SQL NULL.
                var rowValue = new SqlValueExpression(value == null || value is DBNull ? SqlValue.GetNullValueInstance() : new SqlValue(SqlValueType.STRING, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)));
                return new SqlCriteria(rowValue, criteria.GetOperator(), criteria.GetCustomOp(), criteria.GetRight(), criteria.GetEscape()).Evaluate().GetValueAsBool();
            }
        }
    }
}
