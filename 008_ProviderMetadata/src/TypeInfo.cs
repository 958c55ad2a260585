namespace ProviderMetadata
{
    /// <summary>
    /// One data type of a cache database (a row of its sys_datatypes table): M its name, C the
    /// engine's type code, O its largest size, r the format that writes it ({0}, {1} for its
    /// parameters), i the names of those parameters, u the engine's name of the type, c whether
    /// it is searchable, X whether it is fixed, e and Q the largest and smallest scale, aun
    /// other names it is known by.
    /// </summary>
    internal class TypeInfo
    {
        public string M;
        public int C;
        public int O;
        public string r;
        public string i;
        public string u;
        public bool c;
        public bool X;
        public string e;
        public string Q;
        public string[] aun;
    }
}
