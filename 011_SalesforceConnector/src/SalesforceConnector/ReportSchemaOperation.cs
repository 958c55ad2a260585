using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// A report of the Analytics API ("reportid" input). For CreateReportSchema ("creatingschema")
    /// its columns, from the describe: one row per detail column with columnname, internalName and
    /// datatype. For GetCustomReport its detail rows, from a run with the filters and sort built from
    /// the ReportFilter input ("customReportPostData"): one row per record, named by column label.
    /// </summary>
    internal class ReportSchemaOperation : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            string reportId = context.GetInput("reportid");
            if (StringUtil.IsNullOrEmpty(reportId))
            {
                throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", "ReportId", "CreateReportSchema");
            }
            // When creatingschema is absent or false, the report rows are fetched instead of the
            // schema.
            if (!StringUtil.GetBoolean(context.GetInput("creatingschema"), false))
            {
                RunReport(context, reportId);
                return;
            }
            string reply = BulkApi.SendV2(this, context, "GET", "/analytics/reports/" + reportId + "/describe", null, null);
            System.Collections.Generic.Dictionary<string, object> document = (System.Collections.Generic.Dictionary<string, object>)new System.Web.Script.Serialization.JavaScriptSerializer().DeserializeObject(reply);
            object extended;
            System.Collections.Generic.Dictionary<string, object> columns = null;
            // When reportExtendedMetadata or detailColumnInfo is missing, columns stays null and
            // nothing is pushed, without an error.
            if (document.TryGetValue("reportExtendedMetadata", out extended)) ((System.Collections.Generic.Dictionary<string, object>)extended).TryGetValue("detailColumnInfo", out extended);
            columns = extended as System.Collections.Generic.Dictionary<string, object>;
            if (columns == null) return;
            foreach (System.Collections.Generic.KeyValuePair<string, object> column in columns)
            {
                System.Collections.Generic.Dictionary<string, object> info = (System.Collections.Generic.Dictionary<string, object>)column.Value;
                context.GetCurrentRow().dm(false);
                // The label falls back to the column key, and dataType falls back to "string".
                context.AddColumn("columnname", Convert.ToString(info.ContainsKey("label") ? info["label"] : column.Key));
                context.AddColumn("internalName", column.Key);
                context.AddColumn("datatype", Convert.ToString(info.ContainsKey("dataType") ? info["dataType"] : "string"));
                context.EndRow();
            }
        }

        private void RunReport(CommandContext context, string reportId)
        {
            string body = context.GetInput("customReportPostData");
            // The request is a POST carrying customReportPostData when that input is set, and a
            // GET otherwise.
            string reply = BulkApi.SendV2(this, context, StringUtil.IsNullOrEmpty(body) ? "GET" : "POST", "/analytics/reports/" + reportId + "?includeDetails=true", StringUtil.IsNullOrEmpty(body) ? null : body, null);
            System.Collections.Generic.Dictionary<string, object> document = (System.Collections.Generic.Dictionary<string, object>)new System.Web.Script.Serialization.JavaScriptSerializer().DeserializeObject(reply);
            // reportMetadata, detailColumns, reportExtendedMetadata and detailColumnInfo must all
            // be present; otherwise the lookups throw.
            object[] columns = (object[])((System.Collections.Generic.Dictionary<string, object>)document["reportMetadata"])["detailColumns"];
            System.Collections.Generic.Dictionary<string, object> info = (System.Collections.Generic.Dictionary<string, object>)((System.Collections.Generic.Dictionary<string, object>)document["reportExtendedMetadata"])["detailColumnInfo"];
            object facts, rows;
            // Only the T!T entry of factMap is read; without it, or without its rows, no record is
            // pushed.
            if (!document.TryGetValue("factMap", out facts) || !((System.Collections.Generic.Dictionary<string, object>)facts).TryGetValue("T!T", out facts)) return;
            if (!((System.Collections.Generic.Dictionary<string, object>)facts).TryGetValue("rows", out rows)) return;
            foreach (object row in (object[])rows)
            {
                object[] cells = (object[])((System.Collections.Generic.Dictionary<string, object>)row)["dataCells"];
                context.GetCurrentRow().dm(false);
                // Cells and columns are paired by position, up to the shorter of the two arrays.
                for (int i = 0; i < columns.Length && i < cells.Length; i++)
                {
                    // Each detail column name must be a key of detailColumnInfo, or the lookup
                    // throws.
                    System.Collections.Generic.Dictionary<string, object> column = (System.Collections.Generic.Dictionary<string, object>)info[(string)columns[i]];
                    object value = ((System.Collections.Generic.Dictionary<string, object>)cells[i])["value"];
                    // Values are formatted with the invariant culture, so 1234.5 stays "1234.5",
                    // and a null value stays null.
                    context.AddColumn(Convert.ToString(column.ContainsKey("label") ? column["label"] : columns[i]), value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                }
                context.EndRow();
            }
        }
    }
}
