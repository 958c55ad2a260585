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
            context.AddColumn("sessionid", sessionId);
            context.AddColumn("serverurl", serverUrl);
            context.AddColumn("metadataserverurl", metadataServerUrl);
            context.EndRow();
        }
    }
}
