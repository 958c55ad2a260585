using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Uploads the CSV data of a Bulk API v2 job (UploadJobDataV2): the "jobid" input and the
    /// data of the "csvdata" input or the file of the "csvfilepath" input.
    /// </summary>
    internal class BulkCsvUploadOperation : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            string jobId = context.GetInput("jobid");
            if (StringUtil.IsNullOrEmpty(jobId))
            {
                throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", "JobId", "UploadJobDataV2");
            }
            string csv = context.GetInput("csvdata");
            if (StringUtil.IsNullOrEmpty(csv) && !StringUtil.IsNullOrEmpty(context.GetInput("csvfilepath")))
            {
                csv = System.Text.Encoding.UTF8.GetString(FileReader.T(context, context.GetInput("csvfilepath"), 2));
            }
            BulkApi.SendV2(this, context, "PUT", "/jobs/ingest/" + jobId + "/batches", csv, "text/csv");
            context.AddColumn("Success", "true");
            context.AddColumn("JobId", jobId);
            context.EndRow();
        }
    }
}
