using System.Text;

namespace SalesforceConnector
{
    /// <summary>
    /// A string builder: du appends, x() is the length.
    /// </summary>
    internal class TextBuilder
    {
        private readonly StringBuilder text;

        public TextBuilder() { text = new StringBuilder(); }

        public TextBuilder(string value) { text = new StringBuilder(value); }

        public TextBuilder du(string value) { text.Append(value); return this; }

        public TextBuilder du(object value) { text.Append(value); return this; }

        public TextBuilder Append(string value) { text.Append(value); return this; }

        public TextBuilder Append(object value) { text.Append(value); return this; }

        public int x() { return text.Length; }

        /// <summary>The position of the text, or -1.</summary>
        public int g(string value) { return text.ToString().IndexOf(value, System.StringComparison.Ordinal); }

        public int k(string value) { return g(value); }

        /// <summary>Cuts the text to the length given.</summary>
        public void f(int length) { text.Length = length; }

        public char c(int index) { return text[index]; }

        /// <summary>Replaces the characters from start to end with the value.</summary>
        public void c(int start, int end, string value)
        {
            text.Remove(start, end - start);
            text.Insert(start, value);
        }

        public override string ToString() { return text.ToString(); }
    }
}
