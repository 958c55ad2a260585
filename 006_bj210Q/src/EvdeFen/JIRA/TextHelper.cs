using System;

namespace EvdeFen.JIRA {
    static class TextHelper {
        /// <summary>The characters from start up to, not including, end.</summary>
        public static string Substring(string text, int start, int end) {
            return text.Substring(start, end - start);
        }
    }
}
