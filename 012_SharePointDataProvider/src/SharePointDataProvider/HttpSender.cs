namespace SharePointDataProvider
{
    /// <summary>
    /// Sends a prepared request with a method and gives the response text.
    /// </summary>
    internal class HttpSender
    {
        public string I(HttpResponseReader reader, string method)
        {
            return reader.Send(method);
        }
    }
}
