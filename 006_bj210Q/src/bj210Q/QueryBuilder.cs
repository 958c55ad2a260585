using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>
    /// The query builder: Q the table, F the statement type, U the columns, C the statement, N the
    /// conditions left to the client, d the mirrored filters, cgr/cgq page size and start.
    /// </summary>
    abstract class QueryBuilder {
        public string Q;
        public StatementType F = StatementType.SELECT;
        public TableColumns U = new TableColumns();
        public SqlStatement C;
        public FMq<ClientCondition> N = new FMq<ClientCondition>();
        public LookupMap<string, ClientComparison> d = new LookupMap<string, ClientComparison>();
        /// <summary>
        /// Defaults: SELECT, 50 rows per page, start "0" kept as text.
        /// </summary>
        public int cgr = 50;
        public string cgq = "0";

        public virtual string BN() { return ""; }
        /// <summary>
        /// Order: the columns, then the criteria with a fresh filter list, then each order spec;
        /// Bd's answer is ignored here.
        /// </summary>
        public virtual void BR(SqlStatement statement) {
            Bp(statement.GetColumns());
            if (statement.GetCriteria() != null) {
                uw(statement.GetCriteria(), new FMq<ClientComparison>(), false);
            }
            var query = statement as SqlQueryStatement;
            if (query != null && query.GetOrderBy() != null) {
                foreach (SqlOrderSpec order in query.GetOrderBy()) {
                    Bd(order);
                }
            }
        }
        public virtual void Bp(SqlCollection<SqlColumn> columns) { }
        public virtual bool Bd(SqlOrderSpec order) { return false; }
        /// <summary>Turns a condition into parameters; a comparison of a column with a value goes to L.</summary>
        public virtual bool uw(SqlExpression expression, FMq<ClientComparison> filters, bool allowCfc) {
            var criteria = expression as SqlCriteria;
            if (criteria != null) {
                var column = criteria.GetLeft() as SqlColumn;
                // A left side that is not a column passes a null name to FindColumn.
                var left = new ComparisonSide { x = OperationHelpers.FindColumn(column == null ? null : column.GetColumnName(), U) };
                var right = new ComparisonSide();
                var list = criteria.GetRight() as SqlExpressionList;
                // A list fills right's list, one entry per item, null for a null value; a single
                // value goes to right.F; no right side leaves right empty.
                if (list != null) {
                    foreach (var item in list.GetExprList()) {
                        var itemValue = item.Evaluate();
                        right.eV().Add(itemValue == null || itemValue.IsNull() ? null : itemValue.GetValueAsString());
                    }
                } else if (criteria.GetRight() != null) {
                    var value = criteria.GetRight().Evaluate();
                    right.F = value == null || value.IsNull() ? null : value.GetValueAsString();
                }
                return L(criteria.GetOperator(), left, right, allowCfc, expression);
            }
            var condition = expression as SqlCondition;
            if (condition != null) {
                // Both sides are walked before combining, so the right side is still turned into
                // parameters when the left is not.
                bool l = uw(condition.GetLeft(), filters, allowCfc);
                bool r = uw(condition.GetRight(), filters, allowCfc);
                // True only when every comparison below was taken.
                return l && r;
            }
            Bi(expression as SqlCondition);
            return false;
        }
        public virtual void Bi(SqlCondition condition) { }
        public virtual bool L(ComparisonType operation, ComparisonSide left, ComparisonSide right, bool allowCfc, SqlExpression subExpr) { return false; }

        public void SetStatement(SqlStatement statement) { C = statement; }
        /// <summary>Builds the request from the statement.</summary>
        public void Build() { if (C != null) { BR(C); } }
        public string GetPath() { return BN(); }
        public void SetColumns(TableColumns columns) { U = columns; }
        public void SetStatementType(StatementType type) { F = type; }
        public void SetTable(string table) { Q = table; }
    }
}
