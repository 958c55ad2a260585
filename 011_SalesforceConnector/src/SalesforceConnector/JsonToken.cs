namespace SalesforceConnector
{
    /// <summary>
    /// The JSON kind a request body writes a value as.
    /// </summary>
    internal enum JsonToken
    {
        String,
        Boolean,
        Null,
        Number
    }
}
