namespace SharePointConnector
{
    /// <summary>
    /// A name (P) and its value (o): a query parameter or header.
    /// </summary>
    internal class NameValuePair
    {
        public string P;
        public string o;

        public NameValuePair(string name, string value)
        {
            P = name;
            o = value;
        }
    }
}
