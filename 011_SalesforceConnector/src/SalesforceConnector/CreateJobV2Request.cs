using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Creates a Bulk API v2 ingest job (CreateJobV2): the "objectname", "action",
    /// "externalidcolumn", "columndelimiter" and "lineending" inputs; pushes the job.
    /// </summary>
    internal class CreateJobV2Request : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            if (StringUtil.IsNullOrEmpty(context.ll("objectname")))
            {
                throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", "ObjectName", "CreateJobV2");
            }
            System.Collections.Generic.Dictionary<string, object> job = new System.Collections.Generic.Dictionary<string, object>();
            job["object"] = context.ll("objectname");
            job["operation"] = StringUtil.Coalesce(context.ll("action"), "insert").ToLowerInvariant();
            job["contentType"] = "CSV";
            if (!StringUtil.IsNullOrEmpty(context.ll("externalidcolumn"))) job["externalIdFieldName"] = context.ll("externalidcolumn");
            if (!StringUtil.IsNullOrEmpty(context.ll("columndelimiter"))) job["columnDelimiter"] = context.ll("columndelimiter");
            if (!StringUtil.IsNullOrEmpty(context.ll("lineending"))) job["lineEnding"] = context.ll("lineending");
            BulkApi.PushJson(context, BulkApi.SendV2(this, context, "POST", "/jobs/ingest", new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(job), null));
        }
    }
}
