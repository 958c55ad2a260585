using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Creates a Bulk API v1 job (CreateJob): the "objectname", "action", "concurrencymode",
    /// "contenttype" and "externalidcolumn" inputs; pushes the jobInfo.
    /// </summary>
    internal class BatchCreateRequest : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            string objectName = context.GetInput("objectname");
            // Fails with "300" before any request is sent.
            if (StringUtil.IsNullOrEmpty(objectName))
            {
                throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", "ObjectName", "CreateJob");
            }
            // Defaults are insert, Parallel and XML. The action is lower-cased, so "Upsert" is
            // sent as "upsert".
            string body = BulkApi.JobXml("jobInfo", "operation", StringUtil.Coalesce(context.GetInput("action"), "insert").ToLowerInvariant(), "object", objectName,
                "externalIdFieldName", context.GetInput("externalidcolumn"), "concurrencyMode", StringUtil.Coalesce(context.GetInput("concurrencymode"), "Parallel"), "contentType", StringUtil.Coalesce(context.GetInput("contenttype"), "XML"));
            // The jobInfo element of the reply is pushed.
            BulkApi.PushXml(context, BulkApi.SendV1(this, context, "POST", "", body, null), "/jobInfo");
        }
    }
}
