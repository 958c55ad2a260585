using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The columns of a report (Analytics API describe of the "reportid" input): one row per
    /// detail column with columnname, datatype and label.
    /// </summary>
    internal class ReportSchemaOperation : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            string reportId = context.ll("reportid");
            if (StringUtil.dw(reportId))
            {
                throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", "ReportId", "CreateReportSchema");
            }
            string reply = BulkApi.SendV2(this, context, "GET", "/analytics/reports/" + reportId + "/describe", null, null);
            System.Collections.Generic.Dictionary<string, object> document = (System.Collections.Generic.Dictionary<string, object>)new System.Web.Script.Serialization.JavaScriptSerializer().DeserializeObject(reply);
            object extended;
            System.Collections.Generic.Dictionary<string, object> columns = null;
            if (document.TryGetValue("reportExtendedMetadata", out extended)) ((System.Collections.Generic.Dictionary<string, object>)extended).TryGetValue("detailColumnInfo", out extended);
            columns = extended as System.Collections.Generic.Dictionary<string, object>;
            if (columns == null) return;
            foreach (System.Collections.Generic.KeyValuePair<string, object> column in columns)
            {
                System.Collections.Generic.Dictionary<string, object> info = (System.Collections.Generic.Dictionary<string, object>)column.Value;
                context.lG().dm(false);
                context.BC("columnname", Convert.ToString(info.ContainsKey("label") ? info["label"] : column.Key));
                context.BC("internalName", column.Key);
                context.BC("datatype", Convert.ToString(info.ContainsKey("dataType") ? info["dataType"] : "string"));
                context.ll();
            }
        }
    }
}
