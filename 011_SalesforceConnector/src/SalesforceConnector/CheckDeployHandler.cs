using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Sends the Metadata API request of the "query" input (deploy, checkDeployStatus, retrieve,
    /// checkRetrieveStatus) and pushes each element at the "repeatelementpath" input.
    /// </summary>
    internal class CheckDeployHandler : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            string body = context.GetInput("query");
            if (StringUtil.IsNullOrEmpty(body))
            {
                throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", "Query", "Metadata");
            }
            string path = context.GetInput("repeatelementpath");
            string method = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)[2];
            method = method.Substring(0, method.Length - "Response".Length);
            SoapCall.Run(this, context, SoapCall.Metadata, true, method, c => c.V(body), path, null);
        }
    }
}
