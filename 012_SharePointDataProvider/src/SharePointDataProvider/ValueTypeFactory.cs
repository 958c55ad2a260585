namespace SharePointDataProvider
{
    /// <summary>
    /// The JSON value type markers JsonBuilder takes: W is the marker of T.
    /// </summary>
    internal static class ValueTypeFactory<T> where T : new()
    {
        public static readonly T W = new T();
    }
}
