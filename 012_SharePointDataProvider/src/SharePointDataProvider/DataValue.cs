namespace SharePointDataProvider
{
    /// <summary>
    /// A value read from a result set, with its data type.
    /// </summary>
    internal class DataValue : TypedValue
    {
        public DataValue(object value, int dataType)
            : base(value, dataType)
        {
        }
    }
}
