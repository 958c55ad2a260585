namespace SalesforceConnector
{
    /// <summary>
    /// A row handed to a sink; L() gives the reply record it carries.
    /// </summary>
    internal interface IResponseWrapper
    {
        IResponseRecord L();

        IResponseRecord GetRecord();
    }
}
