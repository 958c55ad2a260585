using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// A SELECT through the Bulk API v2: a query job with the SOQL of the "query" input; when it
    /// completes, the rows of its CSV results are pushed.
    /// </summary>
    internal class BulkQueryV2Operation : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            DataRow2 job = BulkApi.PushJsonQuiet(BulkApi.SendV2(this, context, "POST", "/jobs/query", "{\"operation\":\"query\",\"query\":" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(context.GetInput("query")) + "}", null));
            string jobId = job.GetValue("id");
            long deadline = Clock.M() + StringUtil.GetInteger(context.GetInput("bulkquerytimeout"), 25) * 60 * 1000;
            while (true)
            {
                string state = BulkApi.PushJsonQuiet(BulkApi.SendV2(this, context, "GET", "/jobs/query/" + jobId, null, null)).GetValue("state");
                if (StringUtil.EqualsIgnoreCase(state, "JobComplete")) break;
                if (StringUtil.EqualsIgnoreCase(state, "Failed") || StringUtil.EqualsIgnoreCase(state, "Aborted")) throw new ApiException("BulkQueryFailed", "The bulk query job " + jobId + " ended as " + state + ".");
                if (Clock.M() > deadline) throw new ApiException("BulkQueryTimeout", "The bulk query did not complete in time.");
                WaitMilliseconds(StringUtil.GetInteger(context.GetInput("bulkpollinginterval"), 500));
            }
            BulkApi.PushCsv(context, BulkApi.SendV2(this, context, "GET", "/jobs/query/" + jobId + "/results", null, null));
        }
    }
}
