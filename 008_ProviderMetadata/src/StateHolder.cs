namespace ProviderMetadata
{
    /// <summary>
    /// Holds the state of a statement run, shared under one lock with its QueryKiller.
    /// </summary>
    internal interface StateHolder
    {
        object GetSyncRoot();
        ExecutionState GetState();
        void SetState(ExecutionState state);
    }
}
