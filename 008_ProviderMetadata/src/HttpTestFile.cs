namespace ProviderMetadata
{
    /// <summary>
    /// The HTTP test file to generate: its path and the parameters that go with it.
    /// </summary>
    internal class HttpTestFile
    {
        internal readonly string Path;
        internal readonly string Parameters;

        private HttpTestFile(string path, string parameters)
        {
            Path = path;
            Parameters = parameters;
        }

        internal static HttpTestFile Create(string path, string parameters)
        {
            return new HttpTestFile(path, parameters);
        }
    }
}
