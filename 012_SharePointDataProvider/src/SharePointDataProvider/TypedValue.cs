namespace SharePointDataProvider
{
    /// <summary>
    /// A value with its data type: Hi() the value, HD() the data type.
    /// </summary>
    internal class TypedValue
    {
        private readonly object value;
        private readonly int dataType;

        public TypedValue()
        {
        }

        public TypedValue(object value, int dataType)
        {
            this.value = value;
            this.dataType = dataType;
        }

        public object Hi()
        {
            return value;
        }

        public int HD()
        {
            return dataType;
        }
    }
}
