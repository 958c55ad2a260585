namespace RSSBus
{
    /// <summary>
    /// The sink that receives each item an operation pushes when it is run through RSBContext.Call.
    /// </summary>
    public interface RSBCallback
    {
        void FireItem(RSBItem item);
    }
}
