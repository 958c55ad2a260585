using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Closes a Bulk API v1 job (CloseJob): the "id" input; pushes the jobInfo.
    /// </summary>
    internal class JobCloseRequest : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            string jobId = StringUtil.Coalesce(context.GetInput("id"), context.GetInput("jobid"));
            if (StringUtil.IsNullOrEmpty(jobId))
            {
                throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", "JobId", "CloseJob");
            }
            k = context;
            BulkApi.PushXml(context, CloseJob(jobId), "/jobInfo");
        }
    }
}
