namespace SharePointDataProvider
{
    /// <summary>
    /// A parameter of a table-valued function.
    /// </summary>
    internal class ParameterDescriptor : TypedValue
    {
    }
}
