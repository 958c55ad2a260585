using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// A SELECT through the Bulk API v1: a query job on the "objectname" input with the SOQL of
    /// the "query" input as its batch; when the batch completes, the rows of its result sets are
    /// pushed and the job is closed.
    /// </summary>
    internal class BulkQueryV1Operation : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            string job = BulkApi.SendV1(this, context, "POST", "", BulkApi.JobXml("jobInfo", "operation", "query", "object", context.GetInput("objectname"), "contentType", "CSV"), null);
            string jobId = BulkApi.Value(job, "/jobInfo/id");
            string batch = BulkApi.SendV1(this, context, "POST", jobId + "/batch", context.GetInput("query"), "text/csv; charset=UTF-8");
            string batchId = BulkApi.Value(batch, "/batchInfo/id");
            int timeout = StringUtil.GetInteger(context.GetInput("bulkquerytimeout"), 25) * 60 * 1000;
            int interval = StringUtil.GetInteger(context.GetInput("bulkpollinginterval"), 500);
            long deadline = Clock.M() + timeout;
            while (true)
            {
                string state = BulkApi.Value(BulkApi.SendV1(this, context, "GET", jobId + "/batch/" + batchId, null, null), "/batchInfo/state");
                if (StringUtil.EqualsIgnoreCase(state, "Completed")) break;
                if (StringUtil.EqualsIgnoreCase(state, "Failed") || StringUtil.EqualsIgnoreCase(state, "Not Processed"))
                {
                    throw new ApiException("BulkQueryFailed", "The bulk query batch " + batchId + " ended as " + state + ".");
                }
                if (Clock.M() > deadline) throw new ApiException("BulkQueryTimeout", "The bulk query did not complete in time.");
                WaitMilliseconds(interval);
            }
            string path = jobId + "/batch/" + batchId + "/result";
            XmlDocumentWriter list = new XmlDocumentWriter();
            list.RJ(BulkApi.SendV1(this, context, "GET", path, null, null));
            foreach (System.Xml.XmlNode node in list.Find("/result-list").ChildNodes)
            {
                if (node is System.Xml.XmlElement) BulkApi.PushCsv(context, BulkApi.SendV1(this, context, "GET", path + "/" + node.InnerText, null, null));
            }
            CloseJob(jobId);
        }
    }
}
