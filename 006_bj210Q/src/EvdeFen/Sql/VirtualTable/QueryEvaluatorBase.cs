using System;
using EvdeFen.Sql;
using bj210Q;

namespace EvdeFen.Sql.VirtualTable {
    /// <summary>Decides what part of a query the server runs: its Connection, Query and Builder.</summary>
    abstract class QueryEvaluatorBase {
        protected internal IDataConnection Connection;
        protected internal SQLQuery Query;
        protected internal QueryBuilder Builder;
        protected internal TableColumns Columns;
        public virtual void CreateBuilder() { }
        /// <summary>Whether the server can run the condition.</summary>
        protected internal virtual bool CanServerRun(SqlExpression node) {
            var builder = Builder;
            return builder != null && builder.uw(node, new FMq<ClientComparison>(), false);
        }
        public virtual IQueryEvaluationResult CanExecuteCUD(SQLQuery query) { return new QueryEvaluationResult(ResultInfo.None); }
    }
}
