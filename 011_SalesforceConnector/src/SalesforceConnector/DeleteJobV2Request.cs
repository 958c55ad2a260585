using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Deletes a Bulk API v2 job (DeleteJobV2): the "jobid" input.
    /// </summary>
    internal class DeleteJobV2Request : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            string jobId = context.GetInput("jobid");
            if (StringUtil.IsNullOrEmpty(jobId))
            {
                throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", "JobId", "DeleteJobV2");
            }
            // The job id is appended to the path as given.
            BulkApi.SendV2(this, context, "DELETE", "/jobs/ingest/" + jobId, null, null);
            // Reached only when SendV2 returns without throwing.
            context.AddColumn("Success", "true");
            context.EndRow();
        }
    }
}
