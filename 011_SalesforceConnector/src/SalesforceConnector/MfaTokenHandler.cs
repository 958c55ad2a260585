namespace SalesforceConnector
{
    /// <summary>
    /// Holds the one-time code of a multi-factor sign-in.
    /// </summary>
    internal class MfaTokenHandler
    {
        public string Code;
    }
}
