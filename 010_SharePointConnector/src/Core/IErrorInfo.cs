namespace SharePointConnector
{
    /// <summary>
    /// A fault that carries an SQL code (D) and state (s) for the provider's exception.
    /// </summary>
    internal interface IErrorInfo
    {
        int D();

        string s();
    }
}
