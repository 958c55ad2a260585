namespace SalesforceConnector
{
    /// <summary>
    /// State kept between pages of a result and released when the reader is done.
    /// </summary>
    internal interface IIteratorState
    {
        void Release();
    }
}
