namespace SharePointDataProvider
{
    /// <summary>
    /// The parameter values of the statement a reader runs: am(index) is the value at index.
    /// </summary>
    internal class StatementBuilder
    {
        private readonly System.Collections.Generic.List<TypedValue> values = new System.Collections.Generic.List<TypedValue>();

        public StatementBuilder(System.Collections.Generic.IEnumerable<TypedValue> parameters)
        {
            if (parameters != null)
            {
                values.AddRange(parameters);
            }
        }

        public TypedValue am(int index)
        {
            return values[index];
        }
    }
}
