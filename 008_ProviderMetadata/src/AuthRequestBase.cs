namespace ProviderMetadata
{
    /// <summary>
    /// An OAuth token request: j is the client id it goes out with.
    /// </summary>
    internal class AuthRequestBase
    {
        internal string j;
    }
}
