using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The layer of the data-access chain used when SSOProperties name an MFA type; it hands
    /// every call to the layer inside it and keeps the token handler for the sign-in.
    /// </summary>
    internal class MfaDataAccess : ProxyIDataAccess
    {
        private readonly MfaTokenHandler tokens;

        public MfaDataAccess(IDataConnection connection, IDataAccess next, MfaTokenHandler tokens) : base(connection, next)
        {
            this.tokens = tokens;
        }
    }
}
