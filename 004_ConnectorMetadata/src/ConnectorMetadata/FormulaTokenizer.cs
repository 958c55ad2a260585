using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.Text;

namespace ConnectorMetadata
{
    /// <summary>
    /// Splits a formula into tokens: brackets and separators, string literals, operators,
    /// numbers, error values, and names or references (with sheet names and ranges).
    /// </summary>
    internal sealed class FormulaTokenizer
    {
        private readonly string text;
        private int position;
        private int lastStart = -1;

        public FormulaTokenizer(string formula)
        {
            // A leading "=" is dropped, so offsets count from the character after it.
            text = formula.StartsWith("=") ? formula.Substring(1) : formula;
        }

        /// <summary>The offset reached.</summary>
        public int GetOffset()
        {
            return position;
        }

        /// <summary>Steps back over the token just read.</summary>
        public void StepBack()
        {
            // Only the last token can be undone; a second StepBack returns to the same place.
            if (lastStart >= 0) position = lastStart;
        }

        /// <summary>The next token, or null at the end.</summary>
        public string NextToken()
        {
            while (position < text.Length && char.IsWhiteSpace(text[position])) position++;
            if (position >= text.Length) return null;
            lastStart = position;
            char c = text[position];
            if ("(),;{}".IndexOf(c) >= 0)
            {
                position++;
                return c.ToString();
            }
            if (c == '"')
            {
                int end = position + 1;
                while (end < text.Length)
                {
                    if (text[end] == '"')
                    {
                        // A doubled quote stays inside the literal, so "a""b" is one token, quotes
                        // included.
                        if (end + 1 < text.Length && text[end + 1] == '"') { end += 2; continue; }
                        break;
                    }
                    end++;
                }
                // An unclosed literal runs to the end of the text.
                string literal = text.Substring(position, Math.Min(end + 1, text.Length) - position);
                position = Math.Min(end + 1, text.Length);
                return literal;
            }
            // Two-character comparisons are tried before single operators, else "<=" would come
            // back as "<" then "=".
            if (position + 1 < text.Length)
            {
                string pair = text.Substring(position, 2);
                if (pair == "<=" || pair == ">=" || pair == "<>")
                {
                    position += 2;
                    return pair;
                }
            }
            if ("+-*/^&=<>%".IndexOf(c) >= 0)
            {
                position++;
                return c.ToString();
            }
            // Error values such as #DIV/0! take letters, digits, '/', '!' and '?'.
            if (c == '#')
            {
                int end = position + 1;
                while (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '/' || text[end] == '!' || text[end] == '?')) end++;
                string error = text.Substring(position, end - position);
                position = end;
                return error;
            }
            if (char.IsDigit(c) || c == '.')
            {
                int end = position;
                while (end < text.Length && (char.IsDigit(text[end]) || text[end] == '.')) end++;
                // The exponent is taken only when a digit follows, so in "1E" the E is left for
                // the name check.
                if (end < text.Length && (text[end] == 'E' || text[end] == 'e'))
                {
                    int exponent = end + 1;
                    if (exponent < text.Length && (text[exponent] == '+' || text[exponent] == '-')) exponent++;
                    if (exponent < text.Length && char.IsDigit(text[exponent]))
                    {
                        end = exponent;
                        while (end < text.Length && char.IsDigit(text[end])) end++;
                    }
                }
                // A number followed by a letter, ':' or '$' is not returned; position is
                // unchanged, so "1:3" is read again below as one name token.
                if (end >= text.Length || !(char.IsLetter(text[end]) || text[end] == ':' || text[end] == '$'))
                {
                    string number = text.Substring(position, end - position);
                    position = end;
                    return number;
                }
            }
            StringBuilder name = new StringBuilder();
            while (position < text.Length)
            {
                char d = text[position];
                if (d == '\'')
                {
                    int end = position + 1;
                    while (end < text.Length && !(text[end] == '\'' && (end + 1 >= text.Length || text[end + 1] != '\''))) end += text[end] == '\'' ? 2 : 1;
                    name.Append(text, position, Math.Min(end + 1, text.Length) - position);
                    position = Math.Min(end + 1, text.Length);
                    continue;
                }
                // These characters join a name, so "Sheet1!$A$1:B2" comes back as one token.
                if (!(char.IsLetterOrDigit(d) || "_$!.:\\[]".IndexOf(d) >= 0)) break;
                name.Append(d);
                position++;
            }
            // Any other character is returned alone so every call moves forward.
            if (name.Length == 0)
            {
                position++;
                return c.ToString();
            }
            return name.ToString();
        }
    }
}
