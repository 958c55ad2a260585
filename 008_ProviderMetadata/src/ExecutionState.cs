namespace ProviderMetadata
{
    /// <summary>
    /// The state of a statement run that a QueryKiller watches.
    /// </summary>
    internal enum ExecutionState
    {
        Idle,
        Init,
        Cancelled
    }
}
