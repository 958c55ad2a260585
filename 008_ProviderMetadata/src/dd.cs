namespace ProviderMetadata
{
    /// <summary>
    /// One name and value of a query string: v the name, Q the value.
    /// </summary>
    internal class dd
    {
        internal string v;
        internal string Q;
    }
}
