using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The batches of a Bulk API v1 job (GetJobBatchIds): one row per batchInfo.
    /// </summary>
    internal class JobBatchIdsRequest : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            string jobId = StringUtil.Coalesce(context.GetInput("id"), context.GetInput("jobid"));
            BulkApi.PushXml(context, BulkApi.SendV1(this, context, "GET", jobId + "/batch", null, null), "/batchInfoList/batchInfo");
        }
    }
}
