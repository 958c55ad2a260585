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

        /// <summary>Cuts or pads the text to the length (0 empties the builder).</summary>
        public void U(int length)
        {
            SetLength(length);
        }

        public int I()
        {
            return Length();
        }

        /// <summary>Inserts the text at the position.</summary>
        public SqlTextBuilder TA(int index, string text)
        {
            Insert(index, text);
            return this;
        }
    }
}
