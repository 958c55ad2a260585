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
            if (StringUtil.IsNullOrEmpty(context.GetInput("objectname")))
            {
                throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", "ObjectName", "CreateJobV2");
            }
            System.Collections.Generic.Dictionary<string, object> job = new System.Collections.Generic.Dictionary<string, object>();
            job["object"] = context.GetInput("objectname");
            // Defaults to insert and is lowercased, so "Upsert" is sent as "upsert".
            job["operation"] = StringUtil.Coalesce(context.GetInput("action"), "insert").ToLowerInvariant();
            // The content type is always CSV.
            job["contentType"] = "CSV";
            // Optional settings are left out of the job when their input is empty.
            if (!StringUtil.IsNullOrEmpty(context.GetInput("externalidcolumn"))) job["externalIdFieldName"] = context.GetInput("externalidcolumn");
            if (!StringUtil.IsNullOrEmpty(context.GetInput("columndelimiter"))) job["columnDelimiter"] = context.GetInput("columndelimiter");
            if (!StringUtil.IsNullOrEmpty(context.GetInput("lineending"))) job["lineEnding"] = context.GetInput("lineending");
            // The dictionary is serialized as the JSON body of the POST, and the reply is pushed
            // as the result.
            BulkApi.PushJson(context, BulkApi.SendV2(this, context, "POST", "/jobs/ingest", new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(job), null));
        }
    }
}
