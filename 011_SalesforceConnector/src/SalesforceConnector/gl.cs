namespace SalesforceConnector
{
    /// <summary>
    /// The error of an OrderItems request whose order has no items.
    /// </summary>
    internal class gl : ApiException
    {
        public gl(string message) : base("INVALID_FILTER_VALUE", message)
        {
        }
    }
}
