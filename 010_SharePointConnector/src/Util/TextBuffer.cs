using System.Text;

namespace SharePointConnector
{
    /// <summary>
    /// A mutable text of the SharePoint SOAP client (paths, batches, options): D sets it, V
    /// appends, VO appends XML-escaped, VA appends a path with its characters URL-escaped where a
    /// path needs it, M gives it.
    /// </summary>
    internal class TextBuffer
    {
        private readonly StringBuilder text = new StringBuilder();

        /// <summary>The text.</summary>
        public string M() { return text.ToString(); }

        /// <summary>Replaces the text.</summary>
        public void D(string value) { text.Clear(); text.Append(value); }

        /// <summary>Appends the value.</summary>
        public void V(string value) { text.Append(value); }

        /// <summary>Appends the value with &amp;, &lt;, &gt; and quotes escaped for XML.</summary>
        public void VO(string value) { text.Append(System.Security.SecurityElement.Escape(value ?? "")); }

        /// <summary>Appends a path, escaping spaces and the characters a URL path cannot hold.</summary>
        public void VA(string value) { text.Append(System.Uri.EscapeUriString(value ?? "")); }

        /// <summary>Empties the text.</summary>
        public void t() { text.Clear(); }

        /// <summary>The length.</summary>
        public int h() { return text.Length; }

        /// <summary>Drops the characters before start.</summary>
        public void h(int start) { text.Remove(0, System.Math.Min(start, text.Length)); }

        /// <summary>Keeps length characters from start.</summary>
        public void b(int start, int length)
        {
            string kept = text.ToString().Substring(start, length);
            D(kept);
        }

        /// <summary>The text from start.</summary>
        public string Vw(int start) { return text.ToString().Substring(start); }

        public int VV(string value) { return text.ToString().IndexOf(value, System.StringComparison.Ordinal); }

        public int VN(char value) { return text.ToString().LastIndexOf(value); }

        public override string ToString() { return M(); }
        /// <summary>Appends the number.</summary>
        public void M(int arg0) { text.Append(arg0.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
    }
}
