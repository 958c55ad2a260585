namespace SharePointDataProvider
{
    /// <summary>
    /// A value with its SQL type.
    /// </summary>
    internal class TypedValue
    {
    }
}
