/*
 * Removes or appends a suffix so a string ends, or does not end, with it.
 */
namespace DALRITRO.Framework
{
    public static class StringExtensions
    {
        public static string MustNotEndWith(this string input, string ending)
        {
            // Null or empty input becomes empty here, whereas MustEndWith returns null or empty
            // input unchanged.
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            // Removes one occurrence only, e.g. "a//" without "/" gives "a/".
            return !input.EndsWith(ending) ? input : input.Substring(0, input.Length - ending.Length);
        }

        public static string MustEndWith(this string input, string ending)
        {
            return string.IsNullOrEmpty(input) ? input : (input.EndsWith(ending) ? input : input + ending);
        }
    }
}
