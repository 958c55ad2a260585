using System;
using EvdeFen.Sql;
using bj210Q;

namespace EvdeFen.Sql.VirtualTable {
    /// <summary>Decides what part of a query the server runs: bdv the connection, bdw the query, v its builder.</summary>
    abstract class QueryEvaluatorBase {
        protected internal IDataConnection bdv;
        protected internal SQLQuery bdw;
        protected internal QueryBuilder v;
        protected internal TableColumns D;
        public virtual void BG() { }
        /// <summary>Whether the server can run the condition.</summary>
        protected internal virtual bool eH(SqlExpression node) {
            var builder = v;
            return builder != null && builder.uw(node, new FMq<ClientComparison>(), false);
        }
        public virtual IQueryEvaluationResult CanExecuteCUD(SQLQuery query) { return new QueryEvaluationResult(ResultInfo.None); }
    }
}
