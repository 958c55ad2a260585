namespace ProviderMetadata
{
    /// <summary>
    /// The operations a source can support, by name and by id (ParseProtocolId turns a name into
    /// its id; s is the id of EXECUTE). The name table is not carried, so each name is its key;
    /// the ids number the operations in the order ParseProtocolId lists them.
    /// </summary>
    internal static class ProtocolIds
    {
        internal static readonly string u = "u";
        internal static readonly string S = "S";
        internal static readonly string bep = "bep";
        internal static readonly string a = "a";
        internal static readonly string bes = "bes";
        internal static readonly string B = "B";
        internal static readonly string V = "V";
        internal static readonly string p = "p";
        internal static readonly string beu = "beu";
        internal static readonly string c = "c";
        internal static readonly string bew = "bew";
        internal static readonly string Y = "Y";
        internal static readonly string e = "e";
        internal static readonly string w = "w";
        internal static readonly string t = "t";

        internal static readonly uint h = 1;
        internal static readonly uint J = 2;
        internal static readonly uint X = 3;
        internal static readonly uint r = 4;
        internal static readonly uint f = 5;
        internal static readonly uint y = 6;
        internal static readonly uint s = 7;
        internal static readonly uint i = 8;
        internal static readonly uint U = 9;
        internal static readonly uint K = 10;
        internal static readonly uint M = 11;
        internal static readonly uint D = 12;
        internal static readonly uint A = 13;
        internal static readonly uint N = 14;
        internal static readonly uint L = 15;
    }
}
