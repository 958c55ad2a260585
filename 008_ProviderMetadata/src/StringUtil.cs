using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace ProviderMetadata
{
    /// <summary>
    /// String helpers of the part: empty tests, comparisons ignoring case, parsing with defaults,
    /// formatting, splitting and encoding.
    /// </summary>
    internal static class StringUtil
    {
        /// <summary>True for null or empty text.</summary>
        internal static bool BH(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        internal static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>Equality ignoring case; two nulls are equal.</summary>
        internal static bool EX(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The property name in the form the property bags keep: lower case.</summary>
        internal static string Bp(string name)
        {
            return name == null ? null : name.ToLowerInvariant();
        }

        /// <summary>True when the text starts with the prefix.</summary>
        internal static bool q(string value, string prefix, bool ignoreCase)
        {
            if (value == null || prefix == null)
                return false;
            return value.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        /// <summary>
        /// True when a from offset aStart and b from offset bStart are the same text, ignoring case.
        /// </summary>
        internal static bool y(string a, int aStart, string b, int bStart)
        {
            if (a == null || b == null || aStart > a.Length || bStart > b.Length)
                return false;
            return string.Equals(a.Substring(aStart), b.Substring(bStart), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>True when the list holds the value, ignoring case.</summary>
        internal static bool EY(string[] values, string value)
        {
            return Eu(values, value) > -1;
        }

        /// <summary>The index of the value in the list ignoring case, or -1.</summary>
        internal static int Eu(string[] values, string value)
        {
            if (values == null)
                return -1;
            for (int i = 0; i < values.Length; i++)
            {
                if (EX(values[i], value))
                    return i;
            }
            return -1;
        }

        /// <summary>The first text unless it is empty, else the second.</summary>
        internal static string Ef(string value, string defaultValue)
        {
            return BH(value) ? defaultValue : value;
        }

        /// <summary>An empty text.</summary>
        internal static string S()
        {
            return "";
        }

        internal static int ToInt(string value, int defaultValue)
        {
            int result;
            if (value != null && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;
            return defaultValue;
        }

        internal static int BI(string value)
        {
            return int.Parse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        internal static short O(string value, short defaultValue)
        {
            short result;
            if (value != null && short.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;
            return defaultValue;
        }

        /// <summary>
        /// true/false, yes/no, on/off or 1/0, ignoring case; anything else gives the default.
        /// </summary>
        internal static bool ParseBoolean(object value, bool defaultValue)
        {
            if (value is bool)
                return (bool)value;
            if (value == null || BH(value.ToString()))
                return defaultValue;
            string text = value.ToString().Trim();
            if (EX(text, "true") || EX(text, "yes") || EX(text, "on") || text == "1")
                return true;
            if (EX(text, "false") || EX(text, "no") || EX(text, "off") || text == "0")
                return false;
            return defaultValue;
        }

        internal static bool EE(string value, bool defaultValue)
        {
            return ParseBoolean(value, defaultValue);
        }

        /// <summary>The value as invariant text.</summary>
        internal static string BF(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        internal static string BR(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        internal static string Jz(object value)
        {
            return value == null ? "null" : value.ToString();
        }

        /// <summary>Fills the {0}, {1}... places of the format.</summary>
        internal static string Format(string format, params object[] args)
        {
            if (args == null)
                return format;
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        internal static string Wc(string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>The message of the error.</summary>
        internal static string ExceptionMessage(Exception e)
        {
            return e == null ? "" : e.Message;
        }

        internal static string GetMessage(Exception e)
        {
            return ExceptionMessage(e);
        }

        internal static bool ToBoolean(string value, bool defaultValue)
        {
            return ParseBoolean(value, defaultValue);
        }

        internal static bool IsEmpty(string value)
        {
            return BH(value);
        }

        /// <summary>True when the set holds the value, ignoring case.</summary>
        internal static bool IsInSet(string[] set, string value)
        {
            if (set == null)
                return false;
            foreach (string item in set)
                if (EX(item, value))
                    return true;
            return false;
        }

        /// <summary>
        /// True when the value matches the LIKE pattern (% any run, _ one character), ignoring
        /// case. A null pattern or value matches nothing.
        /// </summary>
        internal static bool IsLike(string pattern, string value)
        {
            if (pattern == null || value == null)
                return false;
            string expression = "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$";
            return System.Text.RegularExpressions.Regex.IsMatch(value, expression, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
        }

        /// <summary>
        /// Writes the name without the quotes or brackets around it ("x", 'x', `x`, [x]) to the
        /// builder; a null name writes nothing.
        /// </summary>
        internal static void TrimDelimiter(string name, SqlTextBuilder builder)
        {
            if (name == null)
                return;
            string text = name.Trim();
            if (text.Length >= 2)
            {
                char first = text[0];
                char last = text[text.Length - 1];
                if ((first == '"' && last == '"') || (first == '\'' && last == '\'') || (first == '`' && last == '`') || (first == '[' && last == ']'))
                    text = text.Substring(1, text.Length - 2);
            }
            builder.sK(text);
        }

        /// <summary>The stack trace of the error.</summary>
        internal static string Je(Exception e)
        {
            return e == null ? "" : e.StackTrace;
        }

        internal static string eU(string value, string oldText, string newText)
        {
            return value == null ? null : value.Replace(oldText, newText);
        }

        internal static string eg(string value, string oldText, string newText)
        {
            return value == null ? null : value.Replace(oldText, newText);
        }

        internal static string Wf(string separator, string[] values)
        {
            return string.Join(separator, values);
        }

        /// <summary>Splits on the separator.</summary>
        internal static string[] Wm(string value, string separator)
        {
            if (value == null)
                return new string[0];
            return value.Split(new string[] { separator }, StringSplitOptions.None);
        }

        /// <summary>Splits on the separator, dropping empty parts.</summary>
        internal static string[] WJ(string value, string separator)
        {
            if (value == null)
                return new string[0];
            return value.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
        }

        internal static string[] WE(string value, char separator)
        {
            if (value == null)
                return new string[0];
            return value.Split(separator);
        }

        /// <summary>Splits on the separator, trimming each part when asked.</summary>
        internal static string[] eb(string value, bool trim, string separator)
        {
            string[] parts = Wm(value, separator);
            if (trim)
            {
                for (int i = 0; i < parts.Length; i++)
                    parts[i] = parts[i].Trim();
            }
            return parts;
        }

        /// <summary>The comma-separated list, trimmed when asked.</summary>
        internal static string[] WW(string value, bool trim)
        {
            return eb(value, trim, ",");
        }

        /// <summary>The text in the named encoding.</summary>
        internal static byte[] Wp(string value, string encodingName)
        {
            return Encoding.GetEncoding(encodingName).GetBytes(value ?? "");
        }

        /// <summary>Text whose characters are bytes 0-255, as bytes.</summary>
        internal static byte[] QH(string value)
        {
            return Encoding.GetEncoding(28591).GetBytes(value ?? "");
        }

        /// <summary>Bytes as text with one character per byte.</summary>
        internal static string QF(byte[] value)
        {
            return value == null ? null : Encoding.GetEncoding(28591).GetString(value);
        }

        /// <summary>Bytes as Base64 text.</summary>
        internal static string Jo(byte[] value)
        {
            return value == null ? "" : Convert.ToBase64String(value);
        }

        /// <summary>The text escaped for a URL query value.</summary>
        internal static string QM(string value)
        {
            return value == null ? null : Uri.EscapeDataString(value);
        }

        internal static string Bs(string value)
        {
            return value == null ? null : Uri.EscapeDataString(value);
        }

        /// <summary>The text escaped for XML.</summary>
        internal static string eX(string value, bool escapeNewLines, bool escapeQuotes)
        {
            if (value == null)
                return null;
            StringBuilder result = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '&': result.Append("&amp;"); break;
                    case '<': result.Append("&lt;"); break;
                    case '>': result.Append("&gt;"); break;
                    case '"': result.Append(escapeQuotes ? "&quot;" : "\""); break;
                    case '\'': result.Append(escapeQuotes ? "&apos;" : "'"); break;
                    case '\n': result.Append(escapeNewLines ? "&#10;" : "\n"); break;
                    case '\r': result.Append(escapeNewLines ? "&#13;" : "\r"); break;
                    default: result.Append(c); break;
                }
            }
            return result.ToString();
        }

        internal static string Qc(string value)
        {
            return eX(value, true, true);
        }

        /// <summary>The name in double quotes, inner quotes doubled.</summary>
        internal static string QQ(string value)
        {
            return "\"" + (value ?? "").Replace("\"", "\"\"") + "\"";
        }

        /// <summary>True when the file exists.</summary>
        internal static bool R(string path)
        {
            return !BH(path) && File.Exists(path);
        }

        /// <summary>The certificate setting, empty when unset.</summary>
        internal static string Bo(string value)
        {
            return value ?? "";
        }

        /// <summary>The certificate setting as text: the file's content when it names a file.</summary>
        internal static string a(string certificate, bool binary)
        {
            if (R(certificate))
                return binary ? Convert.ToBase64String(File.ReadAllBytes(certificate)) : File.ReadAllText(certificate);
            return certificate;
        }

        /// <summary>Equality ignoring case (the name-comparison form).</summary>
        internal static bool NameEquals(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The position of the value in the array ignoring case, or -1.</summary>
        internal static int Er(string[] values, string value)
        {
            if (values == null)
                return -1;
            for (int i = 0; i < values.Length; i++)
            {
                if (string.Equals(values[i], value, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        /// <summary>Whether the text starts with the prefix; null text does not.</summary>
        internal static bool em(string value, string prefix, bool ignoreCase)
        {
            return value != null && value.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        /// <summary>The text as a float, or the default when it is not one.</summary>
        internal static float t(string value, float defaultValue)
        {
            float result;
            return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        /// <summary>The text as a double, or the default when it is not one.</summary>
        internal static double D(string value, double defaultValue)
        {
            double result;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        /// <summary>The parts of the text between the separators, trimmed when asked; empty parts dropped.</summary>
        internal static string[] ev(string value, bool trim, char separator)
        {
            if (value == null)
                return new string[0];
            System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>();
            foreach (string part in value.Split(separator))
            {
                string item = trim ? part.Trim() : part;
                if (item.Length > 0)
                    parts.Add(item);
            }
            return parts.ToArray();
        }

        /// <summary>The text without the character at its start.</summary>
        internal static string Wr(string value, char character)
        {
            return value == null ? null : value.TrimStart(character);
        }

        /// <summary>A property name as a key: lower case, without spaces.</summary>
        internal static string BN(string name)
        {
            return name == null ? null : name.Replace(" ", "").ToLowerInvariant();
        }
    }
}
