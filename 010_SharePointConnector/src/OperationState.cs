/*
 * Holds one JsonGetOperation2 for the state store; ExecuteDocument reads it under "getop", and
 * Reset drops it.
 */
using RSSBus;


namespace SharePointConnector {
internal sealed class OperationState: IDirectoryStore {
    internal JsonGetOperation2 Operation = null;

    public OperationState(JsonGetOperation2 operation) {
        this.Operation = operation;
    }

    public void Reset() {
        this.Operation = null;
    }

}
}
