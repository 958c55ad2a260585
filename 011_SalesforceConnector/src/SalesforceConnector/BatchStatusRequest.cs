using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The state of a Bulk API v1 batch (GetBatch): the "jobid" and "batchid" inputs.
    /// </summary>
    internal class BatchStatusRequest : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            BulkApi.PushXml(context, BulkApi.SendV1(this, context, "GET", context.GetInput("jobid") + "/batch/" + context.GetInput("batchid"), null, null), "/batchInfo");
        }
    }
}
