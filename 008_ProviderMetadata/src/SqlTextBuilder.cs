namespace ProviderMetadata
{
    /// <summary>
    /// The engine's SqlTextBuilder under the names this part's files call: sK appends and returns
    /// the builder, I is the length.
    /// </summary>
    internal class SqlTextBuilder : EvdeFen.Sql.SqlTextBuilder
    {
        public SqlTextBuilder()
        {
        }

        public SqlTextBuilder(int capacity)
        {
        }

        public SqlTextBuilder(string text)
        {
            Append(text);
        }

        public SqlTextBuilder sK(string text)
        {
            Append(text);
            return this;
        }

        public SqlTextBuilder sK(object value)
        {
            Append(value);
            return this;
        }

        public int I()
        {
            return Length();
        }
    }
}
