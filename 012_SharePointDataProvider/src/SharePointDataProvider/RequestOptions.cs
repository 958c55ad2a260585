namespace SharePointDataProvider
{
    /// <summary>
    /// What a describe request is for: the table (S), the column (d) and whether the table is a
    /// list (G).
    /// </summary>
    internal class RequestOptions
    {
        public string S;
        public string d;
        public bool G;
    }
}
