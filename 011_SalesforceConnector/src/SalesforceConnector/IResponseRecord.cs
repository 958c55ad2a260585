namespace SalesforceConnector
{
    /// <summary>
    /// A row of a service reply: o(name) reads a value, U() lists the names.
    /// </summary>
    internal interface IResponseRecord
    {
        string o(string name);

        string[] U();

        string GetText(string name);
    }
}
