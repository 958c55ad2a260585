namespace SalesforceConnector
{
    /// <summary>
    /// Sends an HttpRequest and hands the JSON reply to the reader.
    /// </summary>
    internal class HttpRequestExecutor
    {
        private readonly HttpRequest request;
        private readonly BatchRequestBuilder parser;
        private string body;

        public HttpRequestExecutor(HttpRequest request, BatchRequestBuilder parser)
        {
            this.request = request;
            this.parser = parser;
        }

        public void SetBody(string value) { body = value; }

        public void Execute() { o(); }

        public void o()
        {
            // Set so the writer does not throw on an error status before the body can be parsed.
            request.Settings.SetValue("acceptfaults", "true");
            HttpRequestWriter writer = new HttpRequestWriter(request);
            try
            {
                writer.g(body);
                string text = writer.Text();
                int status = writer.StatusCode();
                try
                {
                    // Parsed even on an error status, so error JSON reaches the parser.
                    parser.Parse(text);
                }
                catch (System.ArgumentException)
                {
                    // A reply that is not JSON with an error status becomes an HTTP error carrying
                    // the text. Otherwise the parse error is rethrown.
                    if (status >= 400) throw new ApiException(status.ToString(), "HTTP " + status + ": " + text);
                    throw;
                }
                // An error status still throws after a successful parse.
                if (status >= 400) throw new ApiException(status.ToString(), "HTTP " + status + ": " + text);
            }
            finally
            {
                writer.t();
                // Removed even on failure, so later requests with the same settings throw on
                // faults again.
                request.Settings.dr("acceptfaults");
            }
        }
    }
}
