using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The sign-in address in a JDBC driver (SalesforceGetUserAuthorizationURL): the same address.
    /// </summary>
    internal class AuthorizationUrlCommand : AuthorizationUrlRequest, ICommand
    {
    }
}
