using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using RSSBus;

namespace SharePointConnector
{
    /// <summary>
    /// The part's small text, number, path and item helpers, under the names its callers use.
    /// </summary>
    internal static class StringUtil
    {
        // ---- empty tests and defaults ----
        public static bool IsEmpty(string s) { return string.IsNullOrEmpty(s); }
        public static bool IsNullOrEmpty(string s) { return string.IsNullOrEmpty(s); }
        public static bool IsNullOrWhiteSpace(string s) { return string.IsNullOrWhiteSpace(s); }
        /// <summary>s, or def when s is empty.</summary>
        public static string IfEmpty(string s, string def) { return string.IsNullOrEmpty(s) ? def : s; }
        public static string DefaultIfEmpty(string s, string def) { return IfEmpty(s, def); }
        public static string GetString(string s, string def) { return IfEmpty(s, def); }
        public static string Coalesce(string a, string b) { return IfEmpty(a, b); }
        /// <summary>s, or "" for null.</summary>
        public static string YQ(string s) { return s ?? ""; }
        public static string J(string s) { return (s ?? "").Trim(); }

        // ---- comparisons ----
        public static bool EqualsIgnoreCase(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
        public static bool PQ(string a, string b) { return EqualsIgnoreCase(a, b); }
        public static bool AreEqual(string a, string b) { return EqualsIgnoreCase(a, b); }
        /// <summary>
        /// Ordinal, ignoring case; null sorts before any string.
        /// </summary>
        public static int Jl(string a, string b) { return string.Compare(a, b, StringComparison.OrdinalIgnoreCase); }
        /// <summary>True when s contains part.</summary>
        public static bool ww(string s, string part, bool ignoreCase)
        {
            // False when either argument is null; an empty part matches any non-null s.
            return s != null && part != null && s.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
        }
        /// <summary>True when s starts with prefix.</summary>
        public static bool wx(string s, string prefix, bool ignoreCase)
        {
            // An empty prefix matches any non-null s.
            return s != null && prefix != null && s.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }
        public static bool z(string s, string prefix, bool ignoreCase) { return wx(s, prefix, ignoreCase); }
        /// <summary>
        /// The prefix comes first here, and the test always ignores case.
        /// </summary>
        public static bool Se(string prefix, string s) { return wx(s, prefix, true); }
        /// <summary>
        /// caseSensitive is inverted into the ignoreCase flag of wx.
        /// </summary>
        public static bool StartsWith(string s, string prefix, bool caseSensitive) { return wx(s, prefix, !caseSensitive); }
        /// <summary>True when the list holds s in any letter case.</summary>
        public static bool Pe(string[] list, string s)
        {
            // A null list throws; a null s matches a null entry.
            foreach (string item in list) { if (EqualsIgnoreCase(item, s)) return true; }
            return false;
        }
        /// <summary>True when the name matches the wildcard pattern (* and ?).</summary>
        public static bool SY(string pattern, string name)
        {
            // Escaping first keeps every other regex character literal, then only the escaped *
            // and ? become wildcards: "*.txt" gives "^.*\.txt$". A null pattern matches only the
            // empty name.
            string regex = "^" + Regex.Escape(pattern ?? "").Replace("\\*", ".*").Replace("\\?", ".") + "$";
            return name != null && Regex.IsMatch(name, regex, RegexOptions.IgnoreCase);
        }
        /// <summary>
        /// Uses the current culture and allows a sign and surrounding white space; null gives
        /// false.
        /// </summary>
        public static bool Tv(string s) { long n; return long.TryParse(s, out n); }

        // ---- numbers and flags ----
        public static int ParseInt(string s, int def) { int n; return int.TryParse((s ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : def; }
        public static int YN(string s) { return ParseInt(s, 0); }
        /// <summary>A key store type by name, as KeyStore.SetKeyType maps it (none given: USER, 0); -1 for a name it does not know.</summary>
        public static int Tk(string s) { try { return IsNullOrEmpty(s) ? 0 : KeyStore.KeyTypeIndex(s); } catch (ConnectionException) { return -1; } }
        public static long PX(string s, long def) { long n; return long.TryParse((s ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : def; }
        public static bool ToBool(string s, bool def)
        {
            s = (s ?? "").Trim();
            if (s.Length == 0) return def;
            // Only an empty value falls back to def; any other text besides 1, true, yes and on
            // gives false, so "no" and "2" are both false.
            return s == "1" || EqualsIgnoreCase(s, "true") || EqualsIgnoreCase(s, "yes") || EqualsIgnoreCase(s, "on");
        }
        public static bool PA(string s, bool def) { return ToBool(s, def); }
        public static bool ToBoolean(string s, bool def) { return ToBool(s, def); }
        public static bool GetBool(string s, bool def) { return ToBool(s, def); }
        public static string Yz(bool value) { return value ? "true" : "false"; }
        public static string xg(long value) { return value.ToString(CultureInfo.InvariantCulture); }
        public static string aug(long value) { return value.ToString(CultureInfo.InvariantCulture); }

        // ---- text ----
        public static string ToLower(string s) { return s == null ? null : s.ToLowerInvariant(); }
        public static string ToUpper(string s) { return s == null ? null : s.ToUpperInvariant(); }
        public static string YJ(string s) { return ToUpper(s); }
        public static string wI(string s, string find, string replacement) { return s == null ? null : s.Replace(find, replacement); }
        public static string wL(string s, string pattern, string replacement) { return s == null ? null : Regex.Replace(s, pattern, replacement); }
        public static string Format(string format, string[] args) { return string.Format(format, (object[])args); }
        public static string Format(string format, string arg) { return string.Format(format, arg); }
        public static string JZ(string format, params object[] args) { return string.Format(format, args); }
        /// <summary>Splits on the separator, keeping empty parts.</summary>
        public static string[] Split(string s, string separator) { return string.IsNullOrEmpty(s) ? new string[0] : s.Split(new[] { separator }, StringSplitOptions.None); }
        /// <summary>Splits on the separator; with trim each part is trimmed and empty parts dropped.</summary>
        public static string[] wU(string s, bool trim, string separator)
        {
            List<string> parts = new List<string>();
            foreach (string part in Split(s, separator))
            {
                string p = trim ? part.Trim() : part;
                // With trim, white-space-only parts are dropped: " a, ,b" gives "a", "b".
                if (!trim || p.Length > 0) parts.Add(p);
            }
            return parts.ToArray();
        }
        public static string[] wF(string s, bool trim, char separator) { return wU(s, trim, separator.ToString()); }
        public static string[] JU(string s, bool trim) { return wU(s, trim, ","); }
        public static string[] JA(string s, char separator) { return wU(s, true, separator.ToString()); }
        public static string Jv(string s, bool trim) { return s == null ? null : (trim ? s.Trim() : s); }
        public static string Tw(string s) { return s; }
        /// <summary>
        /// Null gives "", while Bo passes null through.
        /// </summary>
        public static string Escape(string s) { return System.Security.SecurityElement.Escape(s ?? ""); }
        public static string xh(string s) { return Uri.EscapeDataString(s ?? ""); }
        public static string xM(string s) { return Uri.EscapeDataString(s ?? ""); }
        /// <summary>
        /// Each segment is escaped on its own so the slashes survive: "a b/c" gives "a%20b/c".
        /// </summary>
        public static string xa(string s) { return string.Join("/", Array.ConvertAll((s ?? "").Split('/'), Uri.EscapeDataString)); }
        public static string BC(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s ?? "")); }
        /// <summary>
        /// Text that is not Base-64 throws FormatException; null decodes to "".
        /// </summary>
        public static string BQ(string s) { return Encoding.UTF8.GetString(Convert.FromBase64String(s ?? "")); }
        public static string Base64Decode(string s) { return BQ(s); }
        public static string Bh(string s) { return System.Net.WebUtility.HtmlDecode(s); }
        public static string BN(byte[] bytes) { return Convert.ToBase64String(bytes); }
        public static byte[] Tr(string s) { return Encoding.UTF8.GetBytes(s ?? ""); }
        public static byte[] BJ(string s) { return Encoding.UTF8.GetBytes(s ?? ""); }
        /// <summary>
        /// An empty charset means UTF-8; an unknown charset name throws.
        /// </summary>
        public static string l(byte[] data, int offset, int length, string charset) { return Encoding.GetEncoding(string.IsNullOrEmpty(charset) ? "utf-8" : charset).GetString(data, offset, length); }
        /// <summary>
        /// 32 hex digits with no hyphens.
        /// </summary>
        public static string U() { return Guid.NewGuid().ToString("N"); }
        public static string Td(Exception ex) { return ex == null ? "" : ex.Message; }
        public static string ToStackTraceString(Exception ex) { return ex == null ? "" : ex.ToString(); }
        public static string ConvertToString(Exception ex) { return Td(ex); }
        public static string[] Tg(object[] values) { return Array.ConvertAll(values, v => v == null ? null : v.ToString()); }
        public static string[] Tg(System.Collections.Generic.IEnumerable<string> values) { return System.Linq.Enumerable.ToArray(values); }
        /// <summary>
        /// Only the array is copied; the strings are shared.
        /// </summary>
        public static string[] Tg(string[] values) { return (string[])values.Clone(); }
        public static StringList<string> Tx(string[] values) { StringList<string> list = new StringList<string>(); foreach (string v in values) list.Add(v); return list; }
        public static ArnPairList<string> TY(string[] values) { return new ArnPairList<string>(values); }

        // ---- paths ----
        public static string w() { return Path.GetTempPath().TrimEnd('\\', '/'); }
        /// <summary>The last segment of a path or URL.</summary>
        public static string g(string path)
        {
            // Trailing separators are trimmed first, so "a/b/" gives "b"; text with no separator
            // comes back whole.
            string p = (path ?? "").TrimEnd('/', '\\');
            int i = p.LastIndexOfAny(new[] { '/', '\\' });
            return i < 0 ? p : p.Substring(i + 1);
        }
        /// <summary>The path without its last segment.</summary>
        public static string Yh(string path)
        {
            string p = path ?? "";
            // Nothing is trimmed here, so "a/b/" gives "a/b"; "/a" and "a" both give "".
            int i = p.LastIndexOfAny(new[] { '/', '\\' });
            return i < 0 ? "" : p.Substring(0, i);
        }
        public static bool Yw(string path) { return !string.IsNullOrEmpty(path) && Directory.Exists(path); }
        public static bool z(string path) { return !string.IsNullOrEmpty(path) && File.Exists(path); }
        public static bool FileExists(string path) { return z(path); }
        public static bool DirectoryExists(string path) { return Yw(path); }
        public static void Ye(string path) { if (File.Exists(path)) File.Delete(path); }
        public static string CombinePath(string folder, string name) { return string.IsNullOrEmpty(folder) ? name : Path.Combine(folder, name); }
        public static string BuildPath(string folder, string name) { return CombinePath(folder, name); }
        /// <summary>A file: URI as a local path; other text as given.</summary>
        public static string e(string uri) { return uri != null && uri.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? uri.Substring(7) : uri; }
        /// <summary>
        /// A rooted path ignores the folder.
        /// </summary>
        public static string e(string folder, string path) { return string.IsNullOrEmpty(folder) || Path.IsPathRooted(path ?? "") ? path : Path.Combine(folder, path); }
        public static string NormalizePath(string path) { return (path ?? "").Replace('\\', '/'); }
        public static string GetPath(string uri) { return e(uri); }
        public static string GetFileNameWithoutExtension(string path) { return Path.GetFileNameWithoutExtension(path); }
        public static string GetExtension(string path) { return Path.GetExtension(path); }
        public static string Yx(string path) { return Path.GetFileNameWithoutExtension(g(path)); }
        public static string GetQualifiedTableName(string file) { return Yx(file); }
        /// <summary>
        /// A missing file gives 0; otherwise UTC ticks.
        /// </summary>
        public static long r(string path) { return File.Exists(path) ? File.GetLastWriteTimeUtc(path).Ticks : 0; }
        /// <summary>The files in the folder matching the pattern.</summary>
        public static string[] I(string folder, string pattern) { return Directory.Exists(folder) ? Directory.GetFiles(folder, pattern) : new string[0]; }
        public static string[] M(string folder, string pattern) { return Directory.Exists(folder) ? Directory.GetFiles(folder, pattern, SearchOption.AllDirectories) : new string[0]; }
        /// <summary>The server root of an address ("http://host:port"), with "/" after it unless trimSlash.</summary>
        public static string JG(string url, bool trimSlash)
        {
            System.Uri uri;
            // Relative, malformed and file addresses come back as given, only losing trailing
            // slashes when trimSlash is set.
            if (url == null || !System.Uri.TryCreate(url, System.UriKind.Absolute, out uri) || uri.IsFile)
            {
                return trimSlash && url != null ? url.TrimEnd('/') : url;
            }
            string root = uri.GetLeftPart(System.UriPartial.Authority);
            return trimSlash ? root : root + "/";
        }

        /// <summary>An address relative to the base (a path from the root, or a full address, as it is).</summary>
        public static string PP(string baseUrl, string token) { return new System.Uri(new System.Uri((baseUrl ?? "").TrimEnd('/') + "/"), token ?? "").ToString(); }
        /// <summary>
        /// Text that is not an absolute address comes back unchanged.
        /// </summary>
        public static string Yg(string url) { Uri u; return Uri.TryCreate(url, UriKind.Absolute, out u) ? u.Host : url; }

        // ---- items and maps ----
        /// <summary>Copies the attributes of source onto target; with overwrite false, attributes
        /// the target already holds are kept.</summary>
        public static void wK(RSBItem source, RSBItem target, bool overwrite)
        {
            foreach (string name in source.ListAttrs())
            {
                // With overwrite off, a target holding any value for the name keeps all of its
                // values.
                if (!overwrite && target.GetAttrCount(name) > 0) continue;
                int count = source.GetAttrCount(name);
                // Clearing first makes an overwrite replace multi-valued attributes instead of
                // appending to them.
                target.ClearAttrs(name);
                for (int i = 0; i < count; i++) target.AppendAttr(name, source.GetAttr(name, i));
            }
        }
        /// <summary>The attributes of the item that match the pattern, by name.</summary>
        public static HeaderMap SR(RSBItem item, string pattern)
        {
            HeaderMap map = new HeaderMap();
            foreach (string name in item.ListAttrs(pattern)) map.D(name, item.GetAttr(name));
            return map;
        }
        public static KeyEnumerator TQ(HeaderMap map) { return map.s(); }
        /// <summary>
        /// The keys come in the hash table's order, which is not the insertion order.
        /// </summary>
        public static string[] YT(HeaderMap map) { string[] keys = new string[map.Count]; ((Hashtable)map).Keys.CopyTo(keys, 0); return keys; }
        public static void JM<T>(List<T> list, IComparer<T> comparer) { list.Sort(comparer); }

        // ---- platform ----
        public static bool IsRestrictedPlatform() { return false; }
        public static bool q() { return false; }
        /// <summary>
        /// Monitor.Wait needs the caller to hold the lock on syncRoot already, or it throws
        /// SynchronizationLockException; l(object, int) takes the lock itself.
        /// </summary>
        public static void SJ(object syncRoot, int milliseconds) { System.Threading.Monitor.Wait(syncRoot, milliseconds); }
        public static void PrepareServiceCall(RSBContext context, object service) { }
        public static void SU(RSBContext context, object service) { }
        public static object BF(byte[] arg0)
        {
            throw new System.NotImplementedException("StringUtil.BF");
        }

        public static string Bi(string arg0)
        {
            throw new System.NotImplementedException("StringUtil.Bi");
        }

        /// <summary>The text with the characters XML reserves escaped.</summary>
        public static string Bo(string arg0)
        {
            return System.Security.SecurityElement.Escape(arg0);
        }

        /// <summary>Throws a FormatException when the text is not Base-64.</summary>
        public static void Bs(string arg0)
        {
            Convert.FromBase64String(arg0);
        }

        public static object Bu(object arg0)
        {
            throw new System.NotImplementedException("StringUtil.Bu");
        }

        public static string Bv(object arg0)
        {
            throw new System.NotImplementedException("StringUtil.Bv");
        }

        /// <summary>The text with XML's character references (&amp;lt; &amp;#38; ...) read back; a lone "&amp;" stays.</summary>
        public static string BY(object arg0)
        {
            if (arg0 == null)
            {
                return null;
            }
            // Only the five named entities and numeric references are replaced; "&" followed by
            // anything else stays as it is.
            return System.Text.RegularExpressions.Regex.Replace(arg0.ToString(), "&(lt|gt|amp|quot|apos|#[0-9]+|#x[0-9a-fA-F]+);", m =>
            {
                switch (m.Groups[1].Value)
                {
                    case "lt": return "<";
                    case "gt": return ">";
                    case "amp": return "&";
                    case "quot": return "\"";
                    case "apos": return "'";
                }
                string code = m.Groups[1].Value.Substring(1);
                // "&#38;" gives "&" and "&#x3C;" gives "<"; the hex form needs a lowercase x, and
                // a code beyond the Unicode range or a surrogate throws.
                return char.ConvertFromUtf32(code.StartsWith("x") ? Convert.ToInt32(code.Substring(1), 16) : int.Parse(code, System.Globalization.CultureInfo.InvariantCulture));
            });
        }

        public static object Bz(string arg0)
        {
            throw new System.NotImplementedException("StringUtil.Bz");
        }

        public static bool c(object arg0, string arg1)
        {
            throw new System.NotImplementedException("StringUtil.c");
        }

        public static void HideFields(RSSBus.RSBItem arg0, string[] arg1, string[] arg2, string[] arg3, string[] arg4, string arg5)
        {
            throw new System.NotImplementedException("StringUtil.HideFields");
        }

        /// <summary>The names sorted: by ordinal comparison when arg1 is set, else by the invariant culture.</summary>
        public static string[] JI(string[] arg0, bool arg1)
        {
            string[] sorted = (string[])arg0.Clone();
            // Ordinal puts "B" before "a"; the invariant culture puts "a" before "B". The clone
            // leaves the caller's array in its order.
            System.Array.Sort(sorted, arg1 ? System.StringComparer.Ordinal : System.StringComparer.InvariantCulture);
            return sorted;
        }

        public static void Jk(SharePointConnector.StringList<string> arg0, string[] arg1)
        {
            throw new System.NotImplementedException("StringUtil.Jk");
        }

        public static byte[] O(string arg0)
        {
            throw new System.NotImplementedException("StringUtil.O");
        }

        /// <summary>The local file as a body stream.</summary>
        public static object P(RSSBus.RSBContext arg0, string arg1)
        {
            // A missing file throws FileNotFoundException when the file is opened.
            return new SharePointConnector.BodyStream(File.OpenRead(arg1));
        }

        public static string P(SharePointConnector.StringList<string> arg0, string arg1, object arg2, bool arg3)
        {
            throw new System.NotImplementedException("StringUtil.P");
        }

        /// <summary>The UTF-8 bytes of the text.</summary>
        public static byte[] TF(string text) { return Encoding.UTF8.GetBytes(text ?? ""); }

        /// <summary>The text of the UTF-8 bytes.</summary>
        public static string TF(byte[] data) { return data == null ? null : Encoding.UTF8.GetString(data); }

        /// <summary>The text of the UTF-8 bytes.</summary>
        public static string l(byte[] data) { return data == null ? "" : Encoding.UTF8.GetString(data); }

        /// <summary>Waits on the monitor for up to the given milliseconds (a pulse ends the wait).</summary>
        public static void l(object monitor, int milliseconds)
        {
            lock (monitor)
            {
                System.Threading.Monitor.Wait(monitor, milliseconds);
            }
        }

        /// <summary>
        /// A column name fit for a schema script: each run of characters other than letters,
        /// digits and '_' (a namespace colon, a dash, a dot) becomes one '_'; the letter case stays.
        /// </summary>
        public static string ToFriendlyName(string arg0, bool arg1, bool arg2)
        {
            // "ns:Last-Name" gives "ns_Last_Name"; an existing "__" stays, and leading digits are
            // kept.
            return arg0 == null ? null : System.Text.RegularExpressions.Regex.Replace(arg0, "[^\\p{L}\\p{N}_]+", "_");
        }

        public static void wv(RSSBus.RSBItem arg0, string[] arg1, string[] arg2)
        {
            throw new System.NotImplementedException("StringUtil.wv");
        }

        /// <summary>
        /// The charset of a byte-order mark at the start of the data (found[0] and the mark's length
        /// in skip[0]), or null.
        /// </summary>
        public static string wz(byte[] arg0, bool[] arg1, int[] arg2)
        {
            string charset = null;
            // UTF-8 is checked first; FF FE means little-endian, so a UTF-32 little-endian mark
            // also reports "utf-16". arg2[0] is left untouched when no mark is found, and both
            // arrays need at least one element.
            if (arg0.Length >= 3 && arg0[0] == 0xEF && arg0[1] == 0xBB && arg0[2] == 0xBF) { charset = "utf-8"; arg2[0] = 3; }
            else if (arg0.Length >= 2 && arg0[0] == 0xFF && arg0[1] == 0xFE) { charset = "utf-16"; arg2[0] = 2; }
            else if (arg0.Length >= 2 && arg0[0] == 0xFE && arg0[1] == 0xFF) { charset = "utf-16BE"; arg2[0] = 2; }
            arg1[0] = charset != null;
            return charset;
        }

        public static object xJ(object arg0)
        {
            throw new System.NotImplementedException("StringUtil.xJ");
        }

        public static string xk(string arg0)
        {
            throw new System.NotImplementedException("StringUtil.xk");
        }

        /// <summary>The text with its %XX escapes decoded.</summary>
        public static string xs(object arg0)
        {
            // Null gives ""; "+" stays a plus, and malformed escapes are left as they are.
            return Uri.UnescapeDataString(Convert.ToString(arg0) ?? "");
        }

        /// <summary>The text without its surrounding white space.</summary>
        public static string xz(string arg0)
        {
            // Null throws, unlike J, which gives "".
            return arg0.Trim();
        }

        public static string YM(string arg0)
        {
            throw new System.NotImplementedException("StringUtil.YM");
        }

        /// <summary>The folder that holds the path's last step ("/a/b" for "/a/b/c*").</summary>
        public static string Yo(string arg0)
        {
            return Yh(arg0);
        }

        public static string Yp(string arg0)
        {
            throw new System.NotImplementedException("StringUtil.Yp");
        }

        /// <summary>Checks that the text is a well-formed absolute URL (throws UriFormatException).</summary>
        public static void Yr(string arg0)
        {
            // A relative address throws UriFormatException; null throws ArgumentNullException.
            new System.Uri(arg0, System.UriKind.Absolute);
        }
        public static string Format(string format, string arg0, string arg1) { return string.Format(format, arg0, arg1); }

        public static string Format(string format, string arg0, string arg1, string arg2) { return string.Format(format, arg0, arg1, arg2); }

        public static string q(SharePointConnector.StringList<string> arg0, object arg1, bool arg2)
        {
            throw new System.NotImplementedException("StringUtil.q");
        }

        public static System.Collections.Generic.IEnumerable<string> Tx(string arg0, string arg1)
        {
            throw new System.NotImplementedException("StringUtil.Tx");
        }

        public static byte[] U(RSSBus.RSBContext arg0, string arg1)
        {
            throw new System.NotImplementedException("StringUtil.U");
        }

        public static object w(SharePointConnector.BodyStream arg0)
        {
            throw new System.NotImplementedException("StringUtil.w");
        }
    }
}
