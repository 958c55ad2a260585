namespace ProviderMetadata
{
    /// <summary>
    /// The HTTP test file to generate: its path and the parameters that go with it.
    /// </summary>
    internal class kU
    {
        internal readonly string Path;
        internal readonly string Parameters;

        private kU(string path, string parameters)
        {
            Path = path;
            Parameters = parameters;
        }

        internal static kU m(string path, string parameters)
        {
            return new kU(path, parameters);
        }
    }
}
