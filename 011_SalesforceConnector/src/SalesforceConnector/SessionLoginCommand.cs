using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Logs in (SOAP login with the "user", "password" and "accesstoken" inputs at "loginurl")
    /// and pushes the session: sessionid, serverurl, metadataserverurl.
    /// </summary>
    internal class SessionLoginCommand : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            k = context;
            Login(context);
            context.BC("sessionid", sessionId);
            context.BC("serverurl", serverUrl);
            context.BC("metadataserverurl", metadataServerUrl);
            context.EndRow();
        }
    }
}
