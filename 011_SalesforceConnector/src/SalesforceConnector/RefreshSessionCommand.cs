using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The OAuth token calls in a JDBC driver (SalesforceAuth, SalesforceRefreshSession).
    /// </summary>
    internal class RefreshSessionCommand : OAuthHelper, ICommand
    {
    }
}
