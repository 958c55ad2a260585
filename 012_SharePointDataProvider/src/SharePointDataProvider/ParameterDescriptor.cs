namespace SharePointDataProvider
{
    /// <summary>
    /// A parameter of a table-valued function's reader: its value, and whether one is set (Vn).
    /// </summary>
    internal class ParameterDescriptor : TypedValue
    {
        private readonly bool hasValue;

        public ParameterDescriptor()
        {
        }

        public ParameterDescriptor(object value, int dataType)
            : base(value, dataType)
        {
            hasValue = true;
        }

        public bool Vn()
        {
            return hasValue;
        }
    }
}
