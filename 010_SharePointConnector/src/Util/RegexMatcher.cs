using System.Text.RegularExpressions;

namespace SharePointConnector
{
    /// <summary>
    /// A regular expression matched against text: a(text) matches and keeps the match, q() tells
    /// whether it matched, s(n) gives group n; q(text) only tests.
    /// </summary>
    internal class RegexMatcher
    {
        private readonly Regex regex;
        private Match match;

        public RegexMatcher(string pattern)
        {
            regex = new Regex(pattern);
        }

        public RegexMatcher a(string text)
        {
            match = regex.Match(text ?? "");
            return this;
        }

        public bool q()
        {
            return match != null && match.Success;
        }

        public bool q(string text)
        {
            return regex.IsMatch(text ?? "");
        }

        /// <summary>Group n of the last match; null when it did not take part.</summary>
        public string s(int group)
        {
            return q() && match.Groups[group].Success ? match.Groups[group].Value : null;
        }
    }
}
