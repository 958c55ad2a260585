using System;
using System.Collections.Generic;
using System.Text;

namespace EvdeFen.Script
{
    /// <summary>
    /// Expands the references in a script value: "[_input.TableName | def()]" gives the attribute's
    /// value, passed through its formatters. References nest: "[temp.childtables#[_index]]".
    /// An attribute that is not set gives an empty string.
    /// </summary>
    internal static class ScriptExpression
    {
        /// <summary>
        /// Null, or text with no "[", comes back unchanged. Inner references are expanded first, so
        /// "[temp.childtables#[_index]]" with _index "2" resolves "temp.childtables#2".
        /// </summary>
        public static string Evaluate(string text, Func<string, string> resolve, string scriptName)
        {
            if (text == null || text.IndexOf('[') < 0)
            {
                return text;
            }
            StringBuilder result = new StringBuilder();
            int i = 0;
            while (i < text.Length)
            {
                // Text outside references, including a stray "]", is copied as is.
                if (text[i] != '[')
                {
                    result.Append(text[i]);
                    i++;
                    continue;
                }
                int end = FindClose(text, i);
                if (end < 0)
                {
                    throw new ScriptException(scriptName, "The reference in \"" + text + "\" is not closed.");
                }
                string inner = Evaluate(text.Substring(i + 1, end - i - 1), resolve, scriptName);
                result.Append(Reference(inner, resolve, scriptName));
                i = end + 1;
            }
            return result.ToString();
        }

        private static int FindClose(string text, int open)
        {
            int depth = 0;
            char quote = '\0';
            // Scanning starts at the "[" itself, so depth is 1 after the first character.
            for (int i = open; i < text.Length; i++)
            {
                char c = text[i];
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if ((c == '\'' || c == '"') && depth > 0)
                {
                    quote = c;
                }
                else if (c == '[')
                {
                    depth++;
                }
                else if (c == ']' && --depth == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        private static string Reference(string expression, Func<string, string> resolve, string scriptName)
        {
            List<string> parts = Split(expression, '|');
            // The first part is the attribute name, trimmed; the formatters after it run left to
            // right.
            string value = resolve(parts[0].Trim());
            for (int i = 1; i < parts.Count; i++)
            {
                value = Format(value, parts[i].Trim(), scriptName);
            }
            // A null from resolve or from the formatters becomes "".
            return value ?? "";
        }

        private static string Format(string value, string formatter, string scriptName)
        {
            string name = formatter;
            List<string> args = new List<string>();
            // Without "(", the whole text is the name: "def" with no argument gives "" for an
            // empty value.
            int open = formatter.IndexOf('(');
            if (open >= 0)
            {
                // The last ")" closes the argument list, so a ")" inside quoted text stays in the
                // argument.
                int close = formatter.LastIndexOf(')');
                if (close < open)
                {
                    throw new ScriptException(scriptName, "The formatter \"" + formatter + "\" is not closed.");
                }
                name = formatter.Substring(0, open).Trim();
                string argText = formatter.Substring(open + 1, close - open - 1);
                if (argText.Trim().Length > 0)
                {
                    // Commas inside quotes do not split: "def('a,b')" has one argument, a,b.
                    foreach (string arg in Split(argText, ','))
                    {
                        args.Add(Unquote(arg.Trim()));
                    }
                }
            }
            switch (name.ToLowerInvariant())
            {
                // Formatter names match case-insensitively; only def is known.
                case "def":
                    // A null value counts as empty, so def supplies its argument in both cases.
                    return string.IsNullOrEmpty(value) ? (args.Count > 0 ? args[0] : "") : value;
                default:
                    throw new ScriptException(scriptName, "Unknown formatter: " + name + ".");
            }
        }

        private static List<string> Split(string text, char separator)
        {
            List<string> parts = new List<string>();
            char quote = '\0';
            int start = 0;
            // Separators inside quotes are skipped. The result always has at least one part, and
            // "a|" gives "a" and "".
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == separator)
                {
                    parts.Add(text.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(text.Substring(start));
            return parts;
        }

        private static string Unquote(string text)
        {
            // Strips only a matching pair: 'a' gives a, but 'a" stays as it is.
            if (text.Length >= 2 && (text[0] == '\'' || text[0] == '"') && text[text.Length - 1] == text[0])
            {
                return text.Substring(1, text.Length - 2);
            }
            return text;
        }
    }
}
