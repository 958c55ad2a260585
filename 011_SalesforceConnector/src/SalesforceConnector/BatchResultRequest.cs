using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The results of a Bulk API v1 batch (GetBatchResults): one row per record of the result CSV
    /// (for a query batch, of each result set).
    /// </summary>
    internal class BatchResultRequest : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            string path = context.GetInput("jobid") + "/batch/" + context.GetInput("batchid") + "/result";
            string reply = BulkApi.SendV1(this, context, "GET", path, null, null);
            if (reply.TrimStart().StartsWith("<"))
            {
                XmlDocumentWriter list = new XmlDocumentWriter();
                list.RJ(reply);
                foreach (System.Xml.XmlNode node in list.Find("/result-list").ChildNodes)
                {
                    if (node is System.Xml.XmlElement) BulkApi.PushCsv(context, BulkApi.SendV1(this, context, "GET", path + "/" + node.InnerText, null, null));
                }
                return;
            }
            BulkApi.PushCsv(context, reply);
        }
    }
}
