using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// A batch sent as one query command per parameter set, all at once; the server answers each
    /// in turn (RewriteBatchedStatements off).
    /// </summary>
    internal class PipelineBatch : ExecutionRequest
    {
        public PipelineBatch(DataStatement statement, SqlParser query) : base(statement, query)
        {
        }
    }
}
