using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// How much of a query the service runs: Complete, Partial or None, with the elements left to
    /// run locally; or, for one column, the special handling its filters get (a limit of values,
    /// or none on the server).
    /// </summary>
    internal class EvaluationResult : IQueryEvaluationResult
    {
        internal enum EvaluationResultKind
        {
            Default,
            Limited,
            Unsupported
        }

        private readonly ResultInfo info;
        private readonly ItemList<object> unsupported;
        private readonly DevOpsConnector.CacheDictionary<OperationRank, ItemList<object>> unsupportedByRank;
        private readonly DevOpsConnector.CacheDictionary<object, object> tips = new DevOpsConnector.CacheDictionary<object, object>();

        public readonly EvaluationResultKind Kind;
        public readonly int Limit;

        public EvaluationResult(EvaluationResultKind kind, int limit)
        {
            Kind = kind;
            Limit = limit;
            info = kind == EvaluationResultKind.Default ? ResultInfo.Complete : ResultInfo.Partial;
            unsupported = new ItemList<object>();
            unsupportedByRank = new DevOpsConnector.CacheDictionary<OperationRank, ItemList<object>>();
        }

        public EvaluationResult(ResultInfo info, ItemList<object> unsupported, DevOpsConnector.CacheDictionary<OperationRank, ItemList<object>> unsupportedByRank)
        {
            this.info = info;
            this.unsupported = unsupported;
            this.unsupportedByRank = unsupportedByRank;
        }

        public ResultInfo GetResultInfo() { return info; }

        public SQLQuery GetExecutableQuery() { return null; }

        public ItemList<object> GetUnsupportedElements() { return unsupported; }

        public DevOpsConnector.CacheDictionary<OperationRank, ItemList<object>> GetUnsupportedOperations() { return unsupportedByRank; }

        public DevOpsConnector.CacheDictionary<object, object> GetExecutionTips() { return tips; }
    }
}
