namespace bj210Q
{
    internal partial class ExB
    {
        /// <summary>
        /// Static, so this table is shared by every ExB.
        /// </summary>
        private static FDT<string, FDT<string, string>> v;

        private FDT<string, string> T = new FDT<string, string>();

        /// <summary>
        /// Private constructor: instances can only be made from within ExB.
        /// </summary>
        private ExB() { }
    }
}
