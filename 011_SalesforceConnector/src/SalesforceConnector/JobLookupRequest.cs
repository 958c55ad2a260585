using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The state of a Bulk API v1 job (GetJob): the "id" input.
    /// </summary>
    internal class JobLookupRequest : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            string jobId = StringUtil.Coalesce(context.GetInput("id"), context.GetInput("jobid"));
            BulkApi.PushXml(context, BulkApi.SendV1(this, context, "GET", jobId, null, null), "/jobInfo");
        }
    }
}
