namespace DevOpsConnector
{
    // Moved from 003's System.Data.EvdeFen.AzureDevOps.cs so that ItemEnumerator<T> implements it;
    // HasNext/Next added for the callers that walk it ahead of MoveNext.
    public interface Enumerator2 {
        object GetCurrent();
        bool MoveNext();
        bool HasNext();
        object Next();
    }
}
