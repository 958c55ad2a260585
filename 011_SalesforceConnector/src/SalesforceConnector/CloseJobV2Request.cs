using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Closes (UploadComplete) or aborts a Bulk API v2 job (CloseJobV2): the "jobid" and
    /// "state" inputs; pushes the job.
    /// </summary>
    internal class CloseJobV2Request : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            string jobId = context.GetInput("jobid");
            if (StringUtil.IsNullOrEmpty(jobId))
            {
                throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", "JobId", "CloseJobV2");
            }
            string state = StringUtil.Coalesce(context.GetInput("state"), "UploadComplete");
            BulkApi.PushJson(context, BulkApi.SendV2(this, context, "PATCH", "/jobs/ingest/" + jobId, "{\"state\":\"" + state + "\"}", null));
        }
    }
}
