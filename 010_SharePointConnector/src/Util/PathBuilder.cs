using System.Text;

namespace SharePointConnector
{
    /// <summary>
    /// A growing text (paths, URLs, scripts): mA and Append add, b is the length, D cuts it back
    /// to a length.
    /// </summary>
    internal class PathBuilder
    {
        private readonly StringBuilder text;

        public PathBuilder()
        {
            text = new StringBuilder();
        }

        public PathBuilder(int capacity)
        {
            text = new StringBuilder(capacity);
        }

        public PathBuilder(string start)
        {
            text = new StringBuilder(start ?? "");
        }

        public PathBuilder mA(object value)
        {
            text.Append(value);
            return this;
        }

        public PathBuilder Append(object value)
        {
            text.Append(value);
            return this;
        }

        /// <summary>The length.</summary>
        public int b()
        {
            return text.Length;
        }

        /// <summary>Cuts the text back to length characters.</summary>
        public void D(int length)
        {
            text.Length = length;
        }

        public override string ToString()
        {
            return text.ToString();
        }
    }
}
