namespace SalesforceConnector
{
    /// <summary>
    /// Where a JSON reply carries its error code and message ("errorcodepath",
    /// "errormessagepath"), and the error read from the last reply.
    /// </summary>
    internal class ErrorPathMap
    {
        private readonly NameDictionary<string, string[]> paths;
        private ApiException error;

        public ErrorPathMap(NameDictionary<string, string[]> paths)
        {
            this.paths = paths;
        }

        public string[] CodePaths { get { return paths.U("errorcodepath") ?? new string[0]; } }

        public string[] MessagePaths { get { return paths.U("errormessagepath") ?? new string[0]; } }

        public void SetError(ApiException value) { error = value; }

        public ApiException GetError() { return error; }

        public ApiException n() { return error; }
    }
}
