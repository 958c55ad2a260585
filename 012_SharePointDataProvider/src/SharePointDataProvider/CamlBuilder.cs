using System.Text;

namespace SharePointDataProvider
{
    /// <summary>
    /// A text builder for CAML and script text.
    /// </summary>
    internal class CamlBuilder
    {
        private readonly StringBuilder text = new StringBuilder();

        public CamlBuilder()
        {
        }

        public CamlBuilder(string value)
        {
            text.Append(value);
        }

        /// <summary>Appends the text.</summary>
        public CamlBuilder JJ(string value)
        {
            text.Append(value);
            return this;
        }

        /// <summary>Inserts the text at index.</summary>
        public CamlBuilder HL(int index, string value)
        {
            text.Insert(index, value);
            return this;
        }

        /// <summary>The length of the text.</summary>
        public int R()
        {
            return text.Length;
        }

        public override string ToString()
        {
            return text.ToString();
        }
    }
}
