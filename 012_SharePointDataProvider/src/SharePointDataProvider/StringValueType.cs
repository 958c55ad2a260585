namespace SharePointDataProvider
{
    /// <summary>
    /// The JSON string value type (JsonBuilder writes the value quoted).
    /// </summary>
    internal class StringValueType
    {
    }
}
