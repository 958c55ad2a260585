namespace SalesforceConnector
{
    /// <summary>
    /// The error of an OrderItems request whose order has no items.
    /// </summary>
    internal class NoOrderItemsException : ApiException
    {
        public NoOrderItemsException(string message) : base("INVALID_FILTER_VALUE", message)
        {
        }
    }
}
