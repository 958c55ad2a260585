using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>The result of a query evaluation.</summary>
    class QueryEvaluationResult : IQueryEvaluationResult {
        private readonly ResultInfo info;
        public QueryEvaluationResult(ResultInfo info) { this.info = info; }
        public ResultInfo GetResultInfo() { return info; }
        /// <summary>
        /// No executable query is given: the caller gets null.
        /// </summary>
        public SQLQuery GetExecutableQuery() { return null; }
        /// <summary>
        /// Each call returns new empty collections, so nothing is reported unsupported and a
        /// caller's changes do not carry over.
        /// </summary>
        public DevOpsConnector.ItemList<object> GetUnsupportedElements() { return new DevOpsConnector.ItemList<object>(); }
        public DevOpsConnector.CacheDictionary<OperationRank, DevOpsConnector.ItemList<object>> GetUnsupportedOperations() { return new DevOpsConnector.CacheDictionary<OperationRank, DevOpsConnector.ItemList<object>>(); }
        public DevOpsConnector.CacheDictionary<object, object> GetExecutionTips() { return new DevOpsConnector.CacheDictionary<object, object>(); }
    }
}
