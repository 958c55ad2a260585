using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Runs the SOQL of the "query" input (SOAP query) and pushes its records; while the reply
    /// says the result is not done, the rest is fetched with queryMore and pushed too.
    /// </summary>
    internal class QueryRequestHandler : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            if (StringUtil.IsNullOrEmpty(context.GetInput("query")))
            {
                throw ErrorFactory2.L("QueryException", "The 'query' input attribute must be specified.");
            }
            k = context;
            ExecuteOperation(context, "query", null);
            string locator = NextLocator(context, "queryResponse");
            while (locator != null)
            {
                SoapCall.Run(this, context, SoapCall.Enterprise, false, "queryMore", c => c.Q("queryLocator", locator), "/Envelope/Body/queryMoreResponse/result/records", null);
                locator = NextLocator(context, "queryMoreResponse");
            }
        }

        /// <summary>The query locator of the last reply when its result is not done; else null.</summary>
        public static string NextLocator(CommandContext context, string response)
        {
            XmlDocumentWriter reply = (XmlDocumentWriter)context.GetObject("soap:response");
            if (reply == null || !reply.Rw("/Envelope/Body/" + response + "/result/done")) return null;
            if (StringUtil.GetBoolean(reply.L(), true)) return null;
            return reply.Rw("/Envelope/Body/" + response + "/result/queryLocator") ? reply.L() : null;
        }
    }
}
