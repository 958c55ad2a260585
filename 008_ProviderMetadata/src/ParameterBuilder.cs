using System;
using System.Globalization;
using System.Text;

namespace ProviderMetadata
{
    /// <summary>
    /// A mutable text: c sets it, m reads it, F appends, D compares ignoring case.
    /// </summary>
    internal class ParameterBuilder
    {
        private readonly StringBuilder text = new StringBuilder();

        /// <summary>Replaces the text; returns its new length.</summary>
        public int c(string value)
        {
            text.Length = 0;
            text.Append(value);
            return text.Length;
        }

        /// <summary>The text.</summary>
        public string m()
        {
            return text.ToString();
        }

        public string GetText()
        {
            return text.ToString();
        }

        /// <summary>Appends to the text.</summary>
        public void F(string value)
        {
            text.Append(value);
        }

        public void Append(string value)
        {
            text.Append(value);
        }

        /// <summary>Appends a number.</summary>
        public void O(int value)
        {
            text.Append(value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>True when the text equals the value, ignoring case.</summary>
        public bool D(string value)
        {
            return string.Equals(text.ToString(), value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The length of the text.</summary>
        public int I()
        {
            return text.Length;
        }

        /// <summary>Empties the text.</summary>
        public void Y()
        {
            text.Length = 0;
        }

        /// <summary>Keeps only the part of the given length from the start index.</summary>
        public void k(int start, int length)
        {
            string value = text.ToString().Substring(start, length);
            text.Length = 0;
            text.Append(value);
        }

        public override string ToString()
        {
            return text.ToString();
        }
    }
}
