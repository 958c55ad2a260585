using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The records of a Bulk API v2 job by outcome (JobRecordResultsV2): the "jobid" input and
    /// "recordstate" (Successful, Failed or Unprocessed, sent as the service's successfulResults,
    /// failedResults or unprocessedrecords); one row per record.
    /// </summary>
    internal class JobRecordResultsV2Request : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            string jobId = context.GetInput("jobid");
            if (StringUtil.IsNullOrEmpty(jobId))
            {
                throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", "JobId", "JobRecordResultsV2");
            }
            string state = StringUtil.Coalesce(context.GetInput("recordstate"), "Successful");
            state = StringUtil.EqualsIgnoreCase(state, "Failed") ? "failedResults" : StringUtil.EqualsIgnoreCase(state, "Unprocessed") ? "unprocessedrecords" : StringUtil.EqualsIgnoreCase(state, "Successful") ? "successfulResults" : state;
            BulkApi.PushCsv(context, BulkApi.SendV2(this, context, "GET", "/jobs/ingest/" + jobId + "/" + state + "/", null, null));
        }
    }
}
