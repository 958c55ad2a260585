using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The signed-in user (SOAP getUserInfo): one row with the user's fields.
    /// </summary>
    internal class UserInfoRequest : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            SoapCall.Run(this, context, SoapCall.Enterprise, false, "getUserInfo", null, "/Envelope/Body/getUserInfoResponse/result", null);
        }
    }
}
