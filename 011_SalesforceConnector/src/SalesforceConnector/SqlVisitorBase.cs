using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Decides which parts of a query the service runs: Evaluate walks the columns, joins,
    /// WHERE, GROUP BY, HAVING and ORDER BY through the Visit methods; a part that returns false
    /// (or is reported with H) is left to run locally and makes the result Partial (p).
    /// </summary>
    internal class SqlVisitorBase
    {
        /// <summary>The connection the query runs on.</summary>
        protected internal IDataConnection bzh;
        private ResultInfo resultInfo = ResultInfo.Complete;
        private readonly ItemList<object> unsupported = new ItemList<object>();
        private readonly DevOpsConnector.CacheDictionary<OperationRank, ItemList<object>> unsupportedByRank = new DevOpsConnector.CacheDictionary<OperationRank, ItemList<object>>();

        public void SetConnection(IDataConnection connection) { bzh = connection; }

        /// <summary>Sets the result kind.</summary>
        protected internal void p(ResultInfo info) { resultInfo = info; }

        /// <summary>Records an element the service does not run, under its clause.</summary>
        protected internal void H(object item, OperationRank rank)
        {
            unsupported.Add(item);
            ItemList<object> list = unsupportedByRank.Get(rank);
            if (list == null)
            {
                list = new ItemList<object>();
                unsupportedByRank.Put(rank, list);
            }
            list.Add(item);
            resultInfo = ResultInfo.Partial;
        }

        protected internal virtual bool VisitColumn(SqlColumn column) { return true; }

        protected internal virtual bool VisitJoin(SqlJoin join) { return true; }

        protected internal virtual bool VisitOrderSpec(SqlOrderSpec orderSpec) { return true; }

        protected internal virtual bool VisitAggregateExpression(SqlExpression expression) { return true; }

        protected internal virtual bool VisitHavingCondition(SqlConditionNode condition) { return true; }

        protected internal virtual bool VisitWhereExpression(SqlExpression expression) { return true; }

        protected internal virtual bool IsFullyResolved(SqlExpression expression) { return true; }

        protected internal virtual object GetSpecialHandling(string tableName, string columnName) { return null; }

        /// <summary>Walks the query; the result tells how much of it the service runs.</summary>
        protected internal virtual IQueryEvaluationResult Evaluate(SqlQueryStatement query)
        {
            SqlCollection<SqlColumn> columns = query.GetColumns();
            for (int i = 0; columns != null && i < columns.Size(); i++)
            {
                if (!VisitColumn(columns.Get(i))) H(columns.Get(i), OperationRank.SelectListItem);
            }
            SqlCollection<SqlJoin> joins = query.GetJoins();
            for (int i = 0; joins != null && i < joins.Size(); i++)
            {
                if (!VisitJoin(joins.Get(i))) H(joins.Get(i), OperationRank.Join);
            }
            if (query.GetCriteria() != null && !VisitWhereExpression(query.GetCriteria())) H(query.GetCriteria(), OperationRank.Where);
            SqlCollection<SqlExpression> groupBy = query.GetGroupBy();
            for (int i = 0; groupBy != null && i < groupBy.Size(); i++)
            {
                if (!VisitAggregateExpression(groupBy.Get(i))) H(groupBy.Get(i), OperationRank.Grouping);
            }
            if (query.GetHavingClause() != null && !VisitHavingCondition(query.GetHavingClause())) H(query.GetHavingClause(), OperationRank.Having);
            SqlCollection<SqlOrderSpec> orderBy = query.GetOrderBy();
            for (int i = 0; orderBy != null && i < orderBy.Size(); i++)
            {
                if (!VisitOrderSpec(orderBy.Get(i))) H(orderBy.Get(i), OperationRank.OrderBy);
            }
            return new EvaluationResult(resultInfo, unsupported, unsupportedByRank);
        }
    }
}
