using System;
using System.Collections.Generic;
using System.Text;

namespace EvdeFen.Script
{
    /// <summary>
    /// Reads script text into ScriptNodes. The carried scripts are not strict XML: attribute values
    /// may stand without quotes (attr=_input.File, value=[_input.File]/>), there may be spaces
    /// around '=', and prefixes such as xs: and other: are never declared. Text inside an element
    /// (setc's value) is kept as the element's Text; comments are skipped.
    /// </summary>
    internal class ScriptParser
    {
        /// <summary>
        /// Kept only to label exceptions, so errors name the script they come from.
        /// </summary>
        private readonly string name;
        private readonly string text;
        /// <summary>
        /// Index of the next unread character; every step moves it forward and never back.
        /// </summary>
        private int pos;

        private ScriptParser(string name, string text)
        {
            this.name = name;
            this.text = text;
        }

        public static ScriptNode Parse(string name, string text)
        {
            // Only null is refused here; an empty or blank text gets as far as the "holds no
            // element" check.
            if (text == null)
            {
                throw new ScriptException(name, "The script is empty.");
            }
            return new ScriptParser(name, text).ParseDocument();
        }

        private ScriptNode ParseDocument()
        {
            ScriptNode root = null;
            Stack<ScriptNode> open = new Stack<ScriptNode>();
            while (pos < text.Length)
            {
                int lt = text.IndexOf('<', pos);
                if (lt < 0)
                {
                    break;
                }
                if (open.Count > 0)
                {
                    // Text between tags, blank runs and indentation included, is decoded and
                    // appended to the innermost open element. Text before the root or after it
                    // closes is dropped.
                    open.Peek().Text += Decode(text.Substring(pos, lt - pos));
                }
                pos = lt;
                // The CDATA and comment checks must come before the general "<!" branch, or their
                // content would be cut off at the first '>'.
                if (StartsWith("<![CDATA["))
                {
                    int end = SkipPast("]]>");
                    if (open.Count > 0)
                    {
                        // CDATA content is kept verbatim, without entity decoding. 9 is the length
                        // of "<![CDATA[" and 3 that of "]]>": "<![CDATA[ab]]>" at 0 gives end 14
                        // and takes 2 characters, "ab".
                        open.Peek().Text += text.Substring(pos + 9, end - 3 - pos - 9);
                    }
                    pos = end;
                }
                else if (StartsWith("<!--"))
                {
                    pos = SkipPast("-->");
                }
                else if (StartsWith("<?") || StartsWith("<!"))
                {
                    pos = SkipPast(">");
                }
                else if (StartsWith("</"))
                {
                    int gt = text.IndexOf('>', pos);
                    if (gt < 0)
                    {
                        throw Error("An end tag is not closed.");
                    }
                    string endName = text.Substring(pos + 2, gt - pos - 2).Trim();
                    // An end tag may close only the innermost open element, with names compared
                    // without case. A mismatch throws rather than closing the elements in between.
                    if (open.Count == 0 || !string.Equals(open.Peek().Name, endName, StringComparison.OrdinalIgnoreCase))
                    {
                        throw Error("Unexpected end tag </" + endName + ">.");
                    }
                    open.Pop();
                    pos = gt + 1;
                }
                else
                {
                    bool selfClosing;
                    ScriptNode node = ReadStartTag(out selfClosing);
                    if (open.Count > 0)
                    {
                        open.Peek().Children.Add(node);
                    }
                    else if (root == null)
                    {
                        // The first element outside any open one becomes the root; a second one is
                        // an error.
                        root = node;
                    }
                    else
                    {
                        throw Error("The script has more than one root element.");
                    }
                    if (!selfClosing)
                    {
                        open.Push(node);
                    }
                }
            }
            if (root == null)
            {
                throw Error("The script holds no element.");
            }
            if (open.Count > 0)
            {
                throw Error("The element <" + open.Peek().Name + "> is not closed.");
            }
            return root;
        }

        private ScriptNode ReadStartTag(out bool selfClosing)
        {
            pos++;
            int start = pos;
            // The name stops at whitespace, '>' or "/>", so "<a/>" gives "a" and a self-closing
            // tag.
            while (pos < text.Length && !char.IsWhiteSpace(text[pos]) && text[pos] != '>' && !StartsWith("/>"))
            {
                pos++;
            }
            // "<>" or "< a" leaves the name empty.
            if (pos == start)
            {
                throw Error("An element has no name.");
            }
            ScriptNode node = new ScriptNode(text.Substring(start, pos - start));
            while (true)
            {
                SkipSpace();
                if (pos >= text.Length)
                {
                    throw Error("The tag <" + node.Name + "> is not closed.");
                }
                if (StartsWith("/>"))
                {
                    pos += 2;
                    selfClosing = true;
                    return node;
                }
                if (text[pos] == '>')
                {
                    pos++;
                    selfClosing = false;
                    return node;
                }
                start = pos;
                // An attribute without '=' gets the value "".
                while (pos < text.Length && !char.IsWhiteSpace(text[pos]) && text[pos] != '=' && text[pos] != '>' && !StartsWith("/>"))
                {
                    pos++;
                }
                string attrName = text.Substring(start, pos - start);
                SkipSpace();
                string value = "";
                if (pos < text.Length && text[pos] == '=')
                {
                    pos++;
                    SkipSpace();
                    value = ReadValue();
                }
                // A repeated attribute name overwrites the earlier value.
                node.Attributes[attrName] = value;
            }
        }

        private string ReadValue()
        {
            if (pos < text.Length && (text[pos] == '"' || text[pos] == '\''))
            {
                char quote = text[pos];
                int end = text.IndexOf(quote, pos + 1);
                if (end < 0)
                {
                    throw Error("An attribute value is not closed.");
                }
                string quoted = text.Substring(pos + 1, end - pos - 1);
                pos = end + 1;
                return Decode(quoted);
            }
            int start = pos;
            // An unquoted value runs to whitespace, '>' or "/>". So "value=[_input.File]/>" yields
            // "[_input.File]", while a '/' not followed by '>' stays in the value.
            while (pos < text.Length && !char.IsWhiteSpace(text[pos]) && text[pos] != '>' && !StartsWith("/>"))
            {
                pos++;
            }
            return Decode(text.Substring(start, pos - start));
        }

        private static string Decode(string value)
        {
            if (value.IndexOf('&') < 0)
            {
                return value;
            }
            StringBuilder builder = new StringBuilder(value);
            // "&amp;" goes last so that "&amp;lt;" yields the literal "&lt;" instead of "<".
            // Numeric references such as "&#60;" are left as written.
            builder.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
            return builder.ToString();
        }

        private void SkipSpace()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
            {
                pos++;
            }
        }

        private int SkipPast(string marker)
        {
            int end = text.IndexOf(marker, pos, StringComparison.Ordinal);
            if (end < 0)
            {
                // This message is also given for an unclosed CDATA section.
                throw Error("A comment or declaration is not closed.");
            }
            return end + marker.Length;
        }

        private bool StartsWith(string marker)
        {
            return string.CompareOrdinal(text, pos, marker, 0, marker.Length) == 0;
        }

        private ScriptException Error(string message)
        {
            // The position is the character offset pos had when the error was raised.
            return new ScriptException(name, message + " (at character " + pos + ")");
        }
    }
}
