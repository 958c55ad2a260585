using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Continues a query from the "querylocator" input (SOAP queryMore) and pushes the records of
    /// that page and the pages after it.
    /// </summary>
    internal class QueryLocatorHandler : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            string locator = context.GetInput("querylocator");
            if (StringUtil.IsNullOrEmpty(locator))
            {
                throw ErrorFactory2.L("QueryException", "The 'querylocator' input attribute must be specified.");
            }
            while (locator != null)
            {
                string current = locator;
                SoapCall.Run(this, context, SoapCall.Enterprise, false, "queryMore", c => c.Q("queryLocator", current), "/Envelope/Body/queryMoreResponse/result/records", null);
                locator = QueryRequestHandler.NextLocator(context, "queryMoreResponse");
            }
        }
    }
}
