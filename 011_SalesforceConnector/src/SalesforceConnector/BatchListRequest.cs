using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Adds a batch to a Bulk API v1 job (CreateBatch): the "id" (job) input and the batch data of
    /// the "aggregate" input in the "contenttype" input; pushes the batchInfo and keeps its id.
    /// </summary>
    internal class BatchListRequest : SoapOperationBase, ICommand
    {
        private readonly ItemList<string> batchIds;

        public BatchListRequest() : this(new ItemList<string>())
        {
        }

        public BatchListRequest(ItemList<string> batchIds)
        {
            this.batchIds = batchIds;
        }

        public void Execute(CommandContext context)
        {
            string jobId = StringUtil.Coalesce(context.GetInput("id"), context.GetInput("jobid"));
            if (StringUtil.IsNullOrEmpty(jobId))
            {
                throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", "JobId", "CreateBatch");
            }
            string contentType = StringUtil.Coalesce(context.GetInput("contenttype"), "XML");
            string type = contentType.ToUpperInvariant().Contains("CSV") ? "text/csv; charset=UTF-8" : "application/xml; charset=UTF-8";
            string reply = BulkApi.SendV1(this, context, "POST", jobId + "/batch", context.GetInput("aggregate"), type);
            string batchId = BulkApi.Value(reply, "/batchInfo/id");
            if (batchId != null) batchIds.Add(batchId);
            BulkApi.PushXml(context, reply, "/batchInfo");
        }
    }
}
