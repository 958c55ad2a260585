namespace SalesforceConnector
{
    /// <summary>
    /// The JSON type a request body writes a value as.
    /// </summary>
    internal enum RequestDataType
    {
        String,
        Number,
        Boolean
    }
}
