namespace SharePointDataProvider
{
    /// <summary>
    /// A handler that lists tables: each list entry of the response is handed to CollectListItem.
    /// </summary>
    internal abstract class ListProviderBase : HandlerBase, IResultSink
    {
        public virtual void CollectListItem(ConnectionParameters entry)
        {
        }

        public void OnResultReceived(ConnectionParameters result)
        {
            CollectListItem(result);
        }
    }
}
