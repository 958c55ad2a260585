namespace SalesforceConnector
{
    /// <summary>
    /// A row of the data type list of the metadata connection.
    /// </summary>
    internal class TypeMapping
    {
        /// <summary>Type name.</summary>
        public string O;
        /// <summary>Provider type code.</summary>
        public int G;
        /// <summary>Column size.</summary>
        public int W;
        /// <summary>Create format.</summary>
        public string Y;
        /// <summary>Create parameters.</summary>
        public string b;
        /// <summary>Data type name.</summary>
        public string F;
        /// <summary>Auto-increment.</summary>
        public bool R;
        /// <summary>Case-sensitive.</summary>
        public bool X;
        /// <summary>Literal prefix.</summary>
        public string a;
        /// <summary>Literal suffix.</summary>
        public string c;
    }
}
