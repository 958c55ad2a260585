using System;

namespace bj210Q {
    static class kcV {
        public static string K(string s, int start) { return s.Substring(start); }
        /// <summary>
        /// end is exclusive: a("abcdef", 1, 4) gives "bcd".
        /// </summary>
        public static string a(string s, int start, int end) { return s.Substring(start, end - start); }
        public static string[] h(string s, string separator) { return s.Split(new[] { separator }, StringSplitOptions.None); }
    }
}
