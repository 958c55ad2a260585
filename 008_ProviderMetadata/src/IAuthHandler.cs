namespace ProviderMetadata
{
    /// <summary>
    /// A sign-in handler: Prepare sets up the run's authentication before the request goes out.
    /// </summary>
    internal interface IAuthHandler
    {
        void Prepare(ExecutionHandle handle);

        string GetProviderName();
    }
}
