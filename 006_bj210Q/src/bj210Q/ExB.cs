/*
 * Pairs a static nested lookup shared by all instances with a per-instance lookup.
 */
namespace bj210Q
{
    internal partial class ExB
    {
        private static LookupMap<string, LookupMap<string, string>> v;

        private LookupMap<string, string> T = new LookupMap<string, string>();

        /// <summary>
        /// Private, so only code inside ExB can create instances.
        /// </summary>
        private ExB() { }
    }
}
