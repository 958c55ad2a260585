using System.Text;

namespace EvdeFen.Sql
{
    /// <summary>
    /// Text buffer the writers append SQL to; Append returns the builder so calls chain.
    /// </summary>
    public class SqlTextBuilder
    {
        /// <summary>
        /// All appends go to this one buffer. As with StringBuilder, a null string or object
        /// appends nothing.
        /// </summary>
        private readonly StringBuilder buffer = new StringBuilder();

        public SqlTextBuilder()
        {
        }

        public SqlTextBuilder(string text)
        {
            buffer.Append(text);
        }

        public SqlTextBuilder Append(string text)
        {
            buffer.Append(text);
            return this;
        }

        public SqlTextBuilder Append(char c)
        {
            buffer.Append(c);
            return this;
        }

        public SqlTextBuilder Append(object value)
        {
            buffer.Append(value);
            return this;
        }

        public SqlTextBuilder Insert(int index, string text)
        {
            buffer.Insert(index, text);
            return this;
        }

        public int Length()
        {
            return buffer.Length;
        }

        /// <summary>
        /// A shorter length truncates the text; a longer length pads it with '\0' characters.
        /// </summary>
        public void SetLength(int length)
        {
            buffer.Length = length;
        }

        public override string ToString()
        {
            return buffer.ToString();
        }
    }
}
