namespace dho210N
{
    /// <summary>
    /// The other half of VVP: the bounded stack state that dR pushes onto and the entries it holds.
    /// </summary>
    internal partial class VVP
    {
        internal class aas
        {
            public int d = -1;
            public aar[] f = new aar[100];
        }

        internal class aar
        {
            public int D;
            public int I;
            public au w;
        }

        internal class au
        {
        }

        /// <summary>Receives a value that found the stack full; nothing keeps it.</summary>
        private static void rK(aas state, au value)
        {
        }
    }
}
