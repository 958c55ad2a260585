namespace ProviderMetadata
{
    /// <summary>
    /// A column definition packet (protocol 41): names, collation, length, MySQL type, flags and
    /// decimals. T is the schema, dbf the table (alias), B the original table, s the column name
    /// (alias) and d the original column name.
    /// </summary>
    internal class ColumnDefinition
    {
        internal string catalog;
        internal string T;
        internal string dbf;
        internal string B;
        internal string s;
        internal string d;
        internal int n;
        internal int a;
        internal byte i;
        internal int flags;
        internal int O;
        private CharsetInfo charset;

        /// <summary>NOT NULL flag.</summary>
        public bool m() { return (flags & 1) != 0; }

        /// <summary>PRIMARY KEY flag.</summary>
        public bool J() { return (flags & 2) != 0; }

        /// <summary>BLOB flag.</summary>
        public bool c() { return (flags & 16) != 0; }

        /// <summary>UNSIGNED flag.</summary>
        public bool q() { return (flags & 32) != 0; }

        /// <summary>BINARY flag.</summary>
        public bool V() { return (flags & 128) != 0; }

        /// <summary>AUTO_INCREMENT flag.</summary>
        public bool k() { return (flags & 512) != 0; }

        /// <summary>The MySQL type code.</summary>
        public int b() { return i; }

        /// <summary>The character set of the column's collation.</summary>
        public CharsetInfo D() { return charset; }

        public void J(CharsetInfo value) { charset = value; }
    }
}
